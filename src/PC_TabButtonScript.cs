/*
 * A single tab button. Selecting it swaps in the selected sprite and reports to the tab
 * controller, which deselects the previous button and shows the matching panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PC_TabButtonScript : MonoBehaviour {

	public Sprite _unselectedImage;
	public Sprite _selectedImage;

	public PC_TabButtonType _type = PC_TabButtonType.PC_TAB_BUTTON_INVALID;

	Image _imageComponent;

	void Awake ()
	{
		// The image is cached in Awake so that OnSelected and Deselect can use it even before
		// Start.
		_imageComponent = gameObject.GetComponent( typeof( Image )) as Image;
	}

	public void OnSelected()
	{
		_imageComponent.sprite = _selectedImage;
		PC_TabControlScript.Instance.OnTabButtonPressed( this );
	}

	public void Deselect()
	{
		_imageComponent.sprite = _unselectedImage;
	}

	public PC_TabButtonType GetTabButtonType()
	{
		return _type;
	}
}
