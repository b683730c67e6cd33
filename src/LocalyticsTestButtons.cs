using UnityEngine;

/// <summary>
/// Every method here is empty, so the button handlers do nothing.
/// </summary>
public class LocalyticsTestButtons : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}


	public void OnRefreshInboxes()
	{
	}


	public void OnTestInbox()
	{
	}
}
