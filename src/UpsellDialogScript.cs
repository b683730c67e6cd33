/*
 * Drives an upsell dialog. Start sets the buy button's label from the localized price and plays a
 * voice line. Each frame, ProcessTouch closes the dialog on Escape or on a single tap that both
 * starts and ends outside the "Window" rect. Exit is ignored while the sibling EventSystem is
 * inactive, which DisableCanvasTouchWhileActive enforces while a warning pane exists.
 */
using UnityEngine;
using System.Collections;

public class UpsellDialogScript : MonoBehaviour 
{
	private const string _buyNowID = "U_STR_IAP_BUY_NOW";
	private const string _buyForID = "U_STR_IAP_BUY_FOR";

	private Camera _cam;
	
	private RectTransform _window;

	private int touchID;
	private bool fingerStartedOverPanel;
	private bool _verboseOutput = true;
	/// <summary>
	/// touchID starts at 0, so a touch whose Began phase this dialog did not see can never close
	/// it.
	/// </summary>
	private int trackingSwipeGestureID = -100000;

	private void Start () 
	{
		// The dialog must sit under a camera object whose parent also holds the EventSystem found
		// later.
		_cam = transform.parent.GetComponent<Camera>();
			
		_window = (RectTransform)transform.Find("Window");


		UnityEngine.UI.Text _priceText = transform.Find("Window").transform.Find("MainPanel").transform.Find("BuyButton").transform.Find("Text").GetComponent<UnityEngine.UI.Text>();

		if ( Application.internetReachability != NetworkReachability.NotReachable && Utopia.InAppPurchaseFactory.Instance.IsInitialized() )
		{
			string localizedPrice = "";
			
			localizedPrice = (Utopia.InAppPurchaseFactory.Instance.GetLocalizedPriceForSKU("UnlockAllChaptes"));
			
			// The price text must be longer than one character. For example, an empty price falls
			// back to the "buy now" label.
			if ( localizedPrice.Length > 1 )
			{
				_priceText.text = Strings.Instance.GetString(_buyForID) + Utopia.InAppPurchaseFactory.Instance.GetLocalizedPriceForSKU("UnlockAllChaptes");
			}
			else
			{
				_priceText.text = Strings.Instance.GetString(_buyNowID);
			}
		}
		else
			_priceText.text = Strings.Instance.GetString(_buyNowID);

		VOManager.Instance.PlayUpsellVO();
	}
	
	private void Update()
	{
		ProcessTouch();
	}

	public void OnRestorePurchases()
	{
	}

	public void OnPurchaseIAP()
	{
	}
	
	//some components need to reference internet resource, thus we need to check network availability
	private bool NetworkAvailable()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameObject warningPane = st.Utils.Instantiate("NoConnectionWarning");

			StartCoroutine(DisableCanvasTouchWhileActive(warningPane));

			return false;
		}

		return true;
	}

	/// <summary>
	/// The check runs once per frame. A destroyed object compares equal to null in Unity, so
	/// touches come back once the pane is destroyed.
	/// </summary>
	private IEnumerator DisableCanvasTouchWhileActive(GameObject blockingGameObject)
	{
		GameObject eventSystem = transform.parent.Find("EventSystem").gameObject;
		eventSystem.SetActive(false);

		while(blockingGameObject != null)
			yield return null;

		eventSystem.SetActive(true);
	}

	private void Exit()
	{
		//Don't allow close while disabled.  ie no internet
		if(transform.parent.Find("EventSystem").gameObject.activeSelf == true)
		{
			PR_Analytics.Instance.UpsellShownEvent("Dismissed");
			
			if(_verboseOutput)
				Debug.Log("Exiting UpsellDialog");
			
			// Destroys the parent, which removes the whole dialog along with its camera.
			Destroy(this.transform.parent.gameObject);
		}
	}

	private void ProcessTouch()
	{
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				touchID = trackingSwipeGestureID;
				fingerStartedOverPanel = RectTransformUtility.RectangleContainsScreenPoint(_window, Input.GetTouch(0).position, _cam);
			}
			
			if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				if(touchID == trackingSwipeGestureID)
				{
					// A drag that starts inside the window and ends outside it does not close the
					// dialog.
					if(RectTransformUtility.RectangleContainsScreenPoint(_window, Input.GetTouch(0).position, _cam) == false && fingerStartedOverPanel == false)
					{
						Exit();
					}
				}
			}
		}
		
		// Escape also covers the Android back button in Unity.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Exit();
		}
	}
}
