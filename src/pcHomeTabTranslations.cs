/*
 * Fills the home tab's titles, body and button labels with localized strings once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class pcHomeTabTranslations : MonoBehaviour {
	// Strings
	public Text _titleHomeTab;
	public Text _titleSettingsTabt;
	public Text _titleStoreTab;
	public Text _body;
	public Text _privacyButton;
	public Text _creditsButton;
	
	// Use this for initialization
	void Start () {
		_titleHomeTab.text = Strings.Instance.GetString("U_STR_PC_HOME_TAB_TITLE");

		// Only the store title is optional; every other field must be assigned or Start throws.
		if (_titleStoreTab != null) {
			_titleStoreTab.text = Strings.Instance.GetString("U_STR_PC_STORE_TAB_TITLE");
		}

		_titleSettingsTabt.text = Strings.Instance.GetString("U_STR_PC_SETTINGS_TAB_TITLE");

		// The body becomes intro text 1, " \n\n", the purchase paragraph, "\n\n", then intro text
		// 2, giving three paragraphs.
		_body.text = Strings.Instance.GetString("U_STR_PC_PARENTS_INTRO_TEXT_1");
		_body.text += " ";
		_body.text += "\n\n";
		_body.text += Strings.Instance.GetString("U_STR_PC_PARENTS_INTRO_TEXT_IAP");
		_body.text += "\n\n";
		_body.text += Strings.Instance.GetString("U_STR_PC_PARENTS_INTRO_TEXT_2");
		_privacyButton.text = Strings.Instance.GetString("U_STR_PRIVACY_POLICY");
		_creditsButton.text = Strings.Instance.GetString("U_STR_CREDITS");
	}
}
