/*
 * Shows one of three child hand renderers (plain, pressed, forbidden) or none of them, and can
 * loop a tap animation that alternates the plain and pressed hands. Awake looks up the children,
 * so it must run before the other calls. The animation is started and stopped by coroutine name,
 * which is how the warning and hide calls end it.
 */
using UnityEngine;
using System.Collections;

public class newTutorialHand : MonoBehaviour
{
	private bool _isPressed = false;

	private GameObject _pressedHand = null;
	private GameObject _unpressedHand = null;
	private GameObject _forbiddeHand = null;

	private bool _isHidden = false;

	private float _downTime = 1;
	private float _upTime = 1;

	private void Awake()
	{
		_pressedHand = transform.Find("hand_pressed").gameObject;
		_pressedHand.GetComponent<Renderer>().enabled = false;
		
		_unpressedHand = transform.Find("hand").gameObject;

		_forbiddeHand = transform.Find("hand_forbidden").gameObject;
		_forbiddeHand.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Private, but swipeGuide reaches it through SendMessage.
	/// </summary>
	void Press()
	{
		_isPressed = true;
		
		_pressedHand.GetComponent<Renderer>().enabled = true;
		_unpressedHand.GetComponent<Renderer>().enabled = false;
		_forbiddeHand.GetComponent<Renderer>().enabled = false;
	}

	void Unpress()
	{
		_isPressed = false;
		
		_pressedHand.GetComponent<Renderer>().enabled = false;
		_unpressedHand.GetComponent<Renderer>().enabled = true;
		_forbiddeHand.GetComponent<Renderer>().enabled = false;
	}

	public void DontTouchWarning()
	{
		_isHidden = false;

		_pressedHand.GetComponent<Renderer>().enabled = false;
		_unpressedHand.GetComponent<Renderer>().enabled = false;
		_forbiddeHand.GetComponent<Renderer>().enabled = true;

		StopCoroutine("PressAnimationCoroutine");
	}

	public bool IsHidden()
	{
		return _isHidden;
	}

	public void HideTutorial()
	{
		_isHidden = true;

		_pressedHand.GetComponent<Renderer>().enabled = false;
		_unpressedHand.GetComponent<Renderer>().enabled = false;
		_forbiddeHand.GetComponent<Renderer>().enabled = false;

		StopCoroutine("PressAnimationCoroutine");
	}

	public void StartPressAnimation(float downTime, float upTime)
	{
		_isHidden = false;

		_downTime = downTime;
		_upTime = upTime;

		StartCoroutine("PressAnimationCoroutine");
	}

	IEnumerator PressAnimationCoroutine()
	{
		// Starting far above both thresholds makes the first frame flip the state at once; after
		// that the hand stays pressed for _downTime and released for _upTime.
		float time = 100;
		while(true){
			time += Time.deltaTime;

			if(_isPressed && time > _downTime){
				Unpress();
				time = 0;
			}else if(!_isPressed && time > _upTime)
			{
				Press();
				time = 0;
			}

			yield return null;
		}
	}
}
