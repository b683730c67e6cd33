/*
 * Touch button with a child named "Symbol" that is fitted inside the button while keeping its
 * aspect ratio. Textures and materials for the button and the symbol are loaded by name. On an
 * owned touch start it calls the no-argument callbacks, then the int callbacks with the stored
 * value.
 */
using UnityEngine;

public class SymbolButton : TouchBasic
{
	public delegate void ButtonDelegate0 ();
	public delegate void ButtonDelegate1 (int value);
	private ButtonDelegate0 _buttonCallback0;
	private ButtonDelegate1 _buttonCallback1;
	private int _buttonValue;

    // Use this for initialization
    protected override void Start()
	{
		base.Start ();
		
	}
	
	public void Init (Vector3 position, Vector3 size, Vector2 symbolAspect)
	{
		transform.position = position;
		transform.localScale = size;

		float scaleX = size.x;
		// Fits by width first, then by height if the result is too tall. For example, size 4×2
		// with aspect 1×1 first gives a height of 4, which is too tall, so the symbol becomes 2×2.
		float scaleY = (scaleX / symbolAspect.x) * symbolAspect.y;
		if (scaleY > size.y)
		{
			scaleY = size.y;
			scaleX = (scaleY / symbolAspect.y) * symbolAspect.x;
		}
        
		Transform symbol = transform.Find ("Symbol");
		if (symbol)
		{
			symbol.position = transform.position + new Vector3(0.0f, 0.0f, -0.01f);
			// The child's scale is relative to the button's scale, so the button size is divided
			// back out. The symbol also sits 0.01 along -z from the button.
			symbol.localScale = new Vector3(scaleX / size.x, scaleY / size.y, size.z);
        }
	}

	public void SetSymbolTexture (string texName)
	{
		Transform symbol = transform.Find("Symbol");
		symbol.gameObject.GetComponent<Renderer>().material.mainTexture = st.Utils.LoadTexture (texName);
	}

	public void SetBackgroundTexture (string texName)
	{
		GetComponent<Renderer>().material.mainTexture = st.Utils.LoadTexture (texName);
	}

	public void SetSymbolMaterial (string matName)
	{
		Transform symbol = transform.Find("Symbol");
		symbol.gameObject.GetComponent<Renderer>().material = st.Utils.LoadMaterial(matName);
	}

	public void SetBackgroundMaterial (string matName)
	{
		GetComponent<Renderer>().material = st.Utils.LoadMaterial(matName);
	}

	protected override void OnTouchBegan_Owned(TouchData data)
	{
        if (_buttonCallback0 != null)
            _buttonCallback0();
        if (_buttonCallback1 != null)
            _buttonCallback1(_buttonValue);
	}

	public void AddButtonCallback (ButtonDelegate0 buttonCallback)
	{
		_buttonCallback0 += buttonCallback;
	}

	public void AddButtonCallback (ButtonDelegate1 buttonCallback, int value)
	{
		_buttonCallback1 += buttonCallback;
		// Only one value is stored, so the value from the last call goes to every int callback.
		_buttonValue = value;
	}
}
