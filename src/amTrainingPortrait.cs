/*
 * Holds one training portrait's four flags: selected, blocked, locked behind the purchase, and
 * glow. Each setter stores its flag and shows or hides the matching overlay object. Awake runs on
 * every instance, including copies made with Instantiate, so each copy starts with all flags false
 * and all overlays hidden, whatever state its source portrait was in.
 */
using UnityEngine;
using UnityEngine.UI;

public class amTrainingPortrait : MonoBehaviour
{
    /// <summary>
    /// This is the character name that the training menu uses to find, compare and send this
    /// portrait.
    /// </summary>
    public string _associatedCharacter;
    public Image _portrait;
    /// <summary>
    /// The overlay objects must be assigned on the prefab, because each setter calls SetActive on
    /// them directly.
    /// </summary>
    public GameObject _selectedOverlay;
    public GameObject _blockedOverlay;
    public GameObject _iapLockOverlay;
    public GameObject _activeGlow;

    private bool _isSelected;
    private bool _isBlocked;
    private bool _isLockedBehindIAP;
    private bool _hasGlow;

    void Awake()
    {
        SetSelected(false);
        SetBlocked(false);
        SetIsLockedBehindIAP(false);
        SetActiveGlow(false);
    }

    public void SetActiveGlow(bool hasGlow)
    {
        _hasGlow = hasGlow;
        _activeGlow.SetActive(_hasGlow);
    }

    public void SetSelected(bool isSelected)
    {
        _isSelected = isSelected;
        _selectedOverlay.SetActive(isSelected);
    }

    public bool IsSelected()
    {
        return _isSelected;
    }

    public void SetBlocked(bool isBlocked)
    {
        _isBlocked = isBlocked;
        _blockedOverlay.SetActive(isBlocked);
    }

    public bool IsBlocked()
    {
        return _isBlocked;
    }
    
    public void SetIsLockedBehindIAP(bool isLockedBehindIAP)
    {
        _isLockedBehindIAP = isLockedBehindIAP;
        _iapLockOverlay.SetActive(isLockedBehindIAP);
    }

    public bool IsLockedBehindIAP()
    {
        return _isLockedBehindIAP;
    }
}
