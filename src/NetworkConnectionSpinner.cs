/*
 * Turns the spinner image half a turn per second around its z axis and closes when the
 * inbox-closed callback fires.
 */
using UnityEngine;
using UnityEngine.UI;


public class NetworkConnectionSpinner : UIModule
{
	public Image _spinnerImage;

	void Update()
	{
		_spinnerImage.transform.Rotate(new Vector3(0.0f, 0.0f, - 180.0f * Time.deltaTime));
	}

	public void OnInboxClosed(string message)
	{
		ExitPanel();
	}

}
