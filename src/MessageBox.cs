/*
 * A base message panel with an inspector-assigned text that can be filled from a Strings lookup or
 * from literal text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : UIModule
{
	public Text _messageText;

	public void SetMessageTextByStringID(string stringID)
	{
		// Without the inspector reference, both setters log an error and leave the text unchanged.
		if( _messageText == null )
		{
			Debug.LogError( "No message text set in editor for messageBox!" );
			return;
		}

		_messageText.text = Strings.Instance.GetString( stringID );
	}

	public void SetMessageText(string messageText)
	{
		if( _messageText == null )
		{
			Debug.LogError( "No message text set in editor for messageBox!" );
			return;
		}

		_messageText.text = messageText;
	}
}
