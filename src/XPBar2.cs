using UnityEngine;

//
//  XPBar2.cs
//
//	Used just to fill the crystal object based on the XP input given, from 0-1
//

public class XPBar2 : MonoBehaviour {
	
	private bool _wasSet = false;
	
	/// <summary>
	/// Empties the bar only if SetXP was not already called before Start.
	/// </summary>
	void Start () {
		if(!_wasSet){
			SetXP(0);
		}
	}
	
	void Update () {
		
	}
	
	public void SetXP(float xp)
	{
		_wasSet = true;
		
		var t = transform.Find("Color").gameObject;

		// xp 0 gives texture offset 1 and xp 1 gives -0.135; values outside 0 to 1 are clamped by
		// Lerp.
		float height = Mathf.Lerp(1, -0.135f, xp);

		t.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(height,0));
	}
}
