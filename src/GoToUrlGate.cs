/*
 * A parent gate that, once passed, gives touch feedback and opens the URL set through
 * SetTargetURL, if one was set, before closing its panel.
 */
using System.Security.Cryptography;
using UnityEngine;


public class GoToUrlGate : ParentGate
{
    private string _targetURL;

    public void SetTargetURL(string url)
    {
        _targetURL = url;
    }

    //---------------------------------------------------------------------
    protected override void GatePassed()
    {
        AppController.Instance.TouchFeedback( true );
        if (_verboseOutput) Debug.Log("Passed Parent Gate");

        if (_targetURL == null)
        {
            Debug.Log("Target URL is null");
        }
        else
        {
            Debug.Log("Going to URL: " + _targetURL);
            Application.OpenURL(_targetURL);
        }

        // The panel closes whether or not a URL was opened.
        ExitPanel();
    }
}
