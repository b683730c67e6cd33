/*
 * Fills the parents' home tab labels with localised text on Start. The body joins three intro
 * strings with blank lines between them, and each button label gets its own string.
 */
using UnityEngine;
using UnityEngine.UI;

public class PC_HomeTabTranslations : MonoBehaviour 
{
	public Text _body;
	public Text _privacyButton;
	public Text _creditsButton;
	public Text _privacyTextAmazonKFTU;

	public RectTransform _creditsRect;

	void Start () 
	{
		// Strings.Instance must be ready before this Start runs, because every label is read from
		// it.
		_body.text = Strings.Instance.GetString("U_STR_PC_PARENTS_INTRO_TEXT_1" );
		// After the first paragraph, the space and the two newlines leave a trailing space before
		// the blank line.
		_body.text += " ";
		_body.text += "\n\n";
		_body.text += Strings.Instance.GetString( "U_STR_PC_PARENTS_INTRO_TEXT_IAP" );
		_body.text += "\n\n";
		_body.text += Strings.Instance.GetString( "U_STR_PC_PARENTS_INTRO_TEXT_2" );

		// For amazon kndle fire
		_privacyTextAmazonKFTU.gameObject.SetActive(false);

		// Standard Text
		_privacyButton.text = Strings.Instance.GetString( "U_STR_PRIVACY_POLICY" );
		_creditsButton.text = Strings.Instance.GetString( "U_STR_CREDITS" );

	}
}
