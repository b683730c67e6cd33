/*
 * The tab controller for the parents' area. It finds four child panels by name, shows only the
 * starting panel, and on each tab press shows the panel that matches the button's type. It stores
 * itself in a static Instance during Awake, which is how the tab buttons reach it. It keeps the
 * current panel and the selected button so that only one of each is active. At Start it switches
 * off every object in the enable list.
 */
using UnityEngine;

public class PC_TabControlScript : MonoBehaviour {

	public PC_TabButtonScript _startingTabButton;
	public RectTransform _startingPanel;

	PC_TabButtonScript _selectedTabButton;
	RectTransform _homePanel;
	RectTransform _settingsPanel;
	RectTransform _storePanel;
	RectTransform _copyrightPanel;
	public GameObject[] _disableForAmazonKFTU;
	public GameObject[] _enableForAmazonKFTU;
	
	RectTransform _currentPanel;

	/// <summary>
	/// The most recently awoken controller is the one stored here, and it must exist before any tab
	/// button is pressed.
	/// </summary>
	public static PC_TabControlScript Instance;

	void Awake()
	{
		Instance = this;
	}

	void Start () {

		// The panels must be looked up before InitialisePanelsAndTabButtons deactivates them.
		InitialiseElements();

		InitialisePanelsAndTabButtons();

		for (int i = 0; i < _enableForAmazonKFTU.Length; i++) {
			_enableForAmazonKFTU [i].SetActive (false);
		}

	}

	void InitialiseElements()
	{
		// Each child must exist under this exact name and be a RectTransform, or the field stays
		// null.
		_homePanel = transform.Find( "Home" ) as RectTransform;
		_settingsPanel = transform.Find( "Settings" ) as RectTransform;
		_storePanel = transform.Find( "Store" ) as RectTransform;
		_copyrightPanel = transform.Find( "Copyright" ) as RectTransform;
	}

	void InitialisePanelsAndTabButtons()
	{
		DeactivateAllPanels();

		// _currentPanel is still null at this point, so SetActivePanel skips hiding anything and
		// only shows the starting panel.
		SetActivePanel( _startingPanel );
		SetActiveTabButton( _startingTabButton );
	}

	void DeactivateAllPanels()
	{
		_homePanel.gameObject.SetActive( false );
		_settingsPanel.gameObject.SetActive( false );
		_storePanel.gameObject.SetActive( false );
		_copyrightPanel.gameObject.SetActive( false );
	}

	public void OnTabButtonPressed(PC_TabButtonScript tabButton )
	{
		if( tabButton == null )
		{
			Debug.LogError( "Selected tab button is null" );
			return;
		}

		// Pressing the tab that is already selected does nothing and leaves its panel as it is.
		if( tabButton == _selectedTabButton )
		{
			return;
		}

		PC_TabButtonType type = tabButton.GetTabButtonType();

		switch( type )
		{
			case PC_TabButtonType.PC_TAB_BUTTON_HOME :
				SetActivePanel(_homePanel);
				break;

			case PC_TabButtonType.PC_TAB_BUTTON_SETTINGS :
				SetActivePanel(_settingsPanel);
				break;

			case PC_TabButtonType.PC_TAB_BUTTON_STORE :
				SetActivePanel(_storePanel);
				break;

			case PC_TabButtonType.PC_TAB_BUTTON_COPYRIGHT :
				SetActivePanel(_copyrightPanel);
				break;

			default	:
				Debug.LogError( "Selected tab button is invalid type: " + type );
				break;
		}

		// This also runs for an invalid type. In that case the button becomes the selected one
		// while the previous panel stays visible.
		SetActiveTabButton( tabButton );
	}

	void SetActivePanel(RectTransform panel)
	{
		if( _currentPanel != null )
		{
			_currentPanel.gameObject.SetActive(false);
		}

		_currentPanel = panel;
		_currentPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// This only deselects the old button. A pressed button has already set its own selected sprite
	/// in OnSelected, and the starting button's sprite is left unchanged.
	/// </summary>
	void SetActiveTabButton(PC_TabButtonScript tabButton)
	{
		if( _selectedTabButton != null )
		{
			_selectedTabButton.Deselect();
		}

		_selectedTabButton = tabButton;
	}
}
