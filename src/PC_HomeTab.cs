/*
 * Button handlers for the parents' home tab. Most of them open a fixed web page through
 * Application.OpenURL. The credits handler instead opens the credits panel as a UI module.
 */
using UnityEngine;

public class PC_HomeTab : MonoBehaviour {
	
	/// <summary>
	/// This is a private, non-serialized field fixed at false, so the log lines appear only if the
	/// code is changed.
	/// </summary>
	bool verboseOutput = false;

	public void OnMailPressed()
	{
		if( verboseOutput ) { Debug.Log ("OnMailPressed");}
		Application.OpenURL( "http://newsletter.example/signup");
	}

	public void OnFacebookPressed()
	{
		if( verboseOutput ) { Debug.Log ("OnFacebookPressed");}
		Application.OpenURL("http://facebook.com/ExampleStudio");
	}

	public void OnTwitterPressed()
	{
		if( verboseOutput ) { Debug.Log ("OnTwitterPressed");}
		Application.OpenURL("http://twitter.com/ExampleStudio");
	}

	public void OnGooglePlusPressed()
	{
		if( verboseOutput ) { Debug.Log ("OnGooglePlusPressed");}
		Application.OpenURL("http://plus.google.com/100000000000000000000");
	}

	public void OnPrivacyPolicyPressed()
	{
		if( verboseOutput ) { Debug.Log ("OnPrivacyPolicyPressed");}
		Application.OpenURL("http://examplestudio.example/privacy");
	}

	public void OnCreditsPressed()
	{
		if( verboseOutput ) { Debug.Log ("OnCreditsPressed");}

		// The credits panel is instantiated from this prefab path, so the path must match where
		// the asset sits.
		UIManager.Instance.InstantiateUIModule("Prefabs/CanvasUI/ParentCenter/CreditsPanel");
	}
}
