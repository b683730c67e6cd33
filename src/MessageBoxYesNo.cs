/*
 * A yes/no dialog that runs the optional callback for the pressed button and then always closes
 * itself.
 */
using UnityEngine;

public class MessageBoxYesNo : MessageBox
{
	 public delegate void OnYesDelegate();
	 public delegate void OnNoDelegate();

	OnYesDelegate _yesDelegate;
	OnNoDelegate _noDelegate;

	public void SetOnYesDelegate( OnYesDelegate onYesDelegate )
	{
		_yesDelegate = onYesDelegate;
	}

	public void SetOnNoDelegate( OnNoDelegate onNoDelegate )
	{
		_noDelegate = onNoDelegate;
	}

	public void OnYesButton()
	{
		// The callback runs before ExitPanel. With no callback set, the button only closes the
		// dialog.
		if( _yesDelegate != null )
		{
			_yesDelegate();
		}

		ExitPanel();
	}

	public void OnNoButton()
	{
		if( _noDelegate != null )
		{
			_noDelegate();
		}

		ExitPanel();
	}
}
