using UnityEngine.UI;
using UnityEngine;

public class pcCopyrightTabTranslations : MonoBehaviour
{
	public Text _titleHomeTab;
	public Text _titleSettingsTabt;
	public Text _titleStoreTab;
	public Text _copyrightText;

	private void Start()
	{
		_titleHomeTab.text = Strings.Instance.GetString ("U_STR_PC_HOME_TAB_TITLE");
		// The store tab title is optional and skipped when unassigned; the other fields must be
		// set.
		if ( _titleStoreTab != null )
		{
			_titleStoreTab.text = Strings.Instance.GetString("U_STR_PC_STORE_TAB_TITLE");
		}
		_titleSettingsTabt.text = Strings.Instance.GetString ("U_STR_PC_SETTINGS_TAB_TITLE");

		_copyrightText.text = Strings.Instance.GetString ("U_STR_COPYRIGHT_SYRIVIK");
		_copyrightText.text += "\n\n";
		_copyrightText.text += Strings.Instance.GetString ("U_STR_COPYRIGHT_PRIVETEC");
	}
}
