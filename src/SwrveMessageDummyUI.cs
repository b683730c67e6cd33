/*
 * A UI module whose user dismissal only sets a flag, read by IsDismissedByUIManager, and never
 * calls ExitPanel.
 */
using UnityEngine;

public class SwrveMessageDummyUI : UIModule
{
	private SwrveMessageHandler.SwrveMessageInterface swrveMessageInterface;
	bool _dismissedByUIManager;

	public SwrveMessageDummyUI()
	{
   }
	
    public override void DismissedByUser()
    {
        _dismissedByUIManager = true;
    }
	
	public bool IsDismissedByUIManager()
	{
        return _dismissedByUIManager;
	}
}
