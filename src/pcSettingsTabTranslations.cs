/*
 * Fills the settings tab's titles and labels with localized strings at Start; the store title may
 * be left unassigned, but the other fields must be set.
 */
using UnityEngine;
using UnityEngine.UI;

public class pcSettingsTabTranslations : MonoBehaviour {
	// Strings
	public Text _titleHomeTab;
	public Text _titleSettingsTabt;
	public Text _titleStoreTab;
	public Text _moreApps;
	public Text _iapsEnabled;

	// Use this for initialization
	void Start () {
		_titleHomeTab.text = Strings.Instance.GetString("U_STR_PC_HOME_TAB_TITLE");
		if (_titleStoreTab != null) {
			_titleStoreTab.text = Strings.Instance.GetString("U_STR_PC_STORE_TAB_TITLE");
		}
		_titleSettingsTabt.text = Strings.Instance.GetString("U_STR_PC_SETTINGS_TAB_TITLE");

		_moreApps.text = Strings.Instance.GetString("U_STR_MARKETING_ENABLE_MOREAPPS_PAGE_BUTTON");
		_iapsEnabled.text = Strings.Instance.GetString("U_STR_PC_IN_APP_PURCHASES");
	}
}
