/*
 * Singleton listener for marketing message callbacks that logs when a message is shown, dismissed
 * or answered by a custom button, and dismisses a message itself once it has stayed up too long.
 * OnMessageShow resets a shared counter, each OnMessageShowing call adds one, and OnMessageDismiss
 * reports the count reached.
 */
using UnityEngine;

public class DemoMarketingMessageListenerImpl : STMarketingMessageInterface {

	private static DemoMarketingMessageListenerImpl _instance = null;
	private int _swrveMessageFrameCount = 0;
	/// <summary>
	/// With 100, the dismiss comes on the 101st OnMessageShowing call after OnMessageShow, because
	/// the check is strictly greater than.
	/// </summary>
	private int _maxFrames = 100;
	
	private DemoMarketingMessageListenerImpl()
	{
	}

	public static DemoMarketingMessageListenerImpl Instance
	{
		get
		{
			if (_instance == null)
				_instance = new DemoMarketingMessageListenerImpl();

			return _instance;
		}
	}

	/// <summary>
	/// Always builds a fresh instance, so an earlier one handed out by Instance is dropped along
	/// with its counter.
	/// </summary>
	public static void Init()
	{
		_instance = new DemoMarketingMessageListenerImpl();
	}

	public override void OnMessageShow(STMarketingMessage message)
	{
		Debug.Log("DemoSwrveMessageListener: Showing Swrve message - " + message._name);
		_swrveMessageFrameCount = 0;
	}

	public override void OnMessageShowing(STMarketingMessage message)
	{
		_swrveMessageFrameCount++;
	
		if (_swrveMessageFrameCount > _maxFrames)
		{
			message.Dismiss();
			Debug.Log("DemoSwrveMessageListener: Timed manual dismiss of Swrve message");
		}
	}

	public override void OnMessageDismiss(STMarketingMessage message)
	{
		Debug.Log("DemoSwrveMessageListener: Dismissing Swrve message after " + _swrveMessageFrameCount + " frames");
	}

	public override void OnCustomButtonResponse(string message)
	{
		Debug.Log("DemoSwrveMessageListener: Custom response message: " + message);
	}
}
