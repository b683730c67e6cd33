/*
 * An on/off toggle for one stored preference. It shows one of two button objects according to the
 * preference's current value and flips that value when pressed. Start checks the inspector setup
 * and then draws the initial state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PC_Settings_PrefButtonScript : MonoBehaviour
{
	public GameObject _onButton;
	public GameObject _offButton;

	public st.PrefTypes _stPrefEffected = st.PrefTypes.INVALID_PREF;

	void Start()
	{
		// Setup problems are only logged. Start still goes on to draw the buttons with whatever
		// was assigned.
		if( _stPrefEffected == st.PrefTypes.INVALID_PREF )
		{
			Debug.LogError ("Invalid stPref set for PC_Settings_PrefButtonScript");
		}

		if( _onButton == null || _offButton == null )
		{
			Debug.LogError( "valid on/off buttons not assigned to PC_Settings_PrefButtonScript");
		}

		UpdateButtonVisuals();
	}

	/// <summary>
	/// The stored value is flipped first and the visuals are redrawn from it, so the buttons show
	/// what PrivetecPrefs holds.
	/// </summary>
	public void ChangeButtonStatus()
	{
		if( st.PrivetecPrefs.IsEnabled( _stPrefEffected, st.PrefSettings.ENABLED ) )
		{
			st.PrivetecPrefs.SetValue( _stPrefEffected, st.PrefSettings.DISABLED );
		} else
		{
			st.PrivetecPrefs.SetValue( _stPrefEffected, st.PrefSettings.ENABLED );
		}

		UpdateButtonVisuals();
	}


	private void UpdateButtonVisuals()
	{
		// After this call exactly one of the two buttons is active, matching the stored value; a
		// disabled or unset value shows the off button.
		if( st.PrivetecPrefs.IsEnabled( _stPrefEffected, st.PrefSettings.ENABLED ) )
		{
			_onButton.SetActive(true);
			_offButton.SetActive(false);
		} else
		{
			_onButton.SetActive(false);
			_offButton.SetActive(true);
		}
	}
}
