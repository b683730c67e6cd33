/*
 * Fills the store tab's titles and the restore-purchases label at Start; only the store title is
 * null-checked.
 */
using UnityEngine;
using UnityEngine.UI;

public class pcStoreTabTranslations : MonoBehaviour {
	// Strings
	public Text _titleHomeTab;
	public Text _titleSettingsTabt;
	public Text _titleStoreTab;
	public Text _restorePurchases;

	// Use this for initialization
	void Start () {
		_titleHomeTab.text = Strings.Instance.GetString("U_STR_PC_HOME_TAB_TITLE");
		if (_titleStoreTab != null) {
			_titleStoreTab.text = Strings.Instance.GetString("U_STR_PC_STORE_TAB_TITLE");
		}
		_titleSettingsTabt.text = Strings.Instance.GetString("U_STR_PC_SETTINGS_TAB_TITLE");

		_restorePurchases.text = Strings.Instance.GetString("U_STR_RESTORE_PURCHASE_BUTTON");
	}
}
