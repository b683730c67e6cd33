/*
 * Floats the object one unit upward over two seconds while fading it from opaque to clear, then
 * destroys it.
 */
using UnityEngine;

public class PlusOne : MonoBehaviour {

	private float _t;
	private Vector3 _startPosition;
	private Vector3 _endOffset;

	// Use this for initialization
	void Start () {
		_startPosition = transform.position;
		_endOffset = new Vector3(0, 1, 0);
		var col = Color.white;
		col.a = 0;
		transform.GetComponent<Renderer>().material.color = col;
	}
	
	// Update is called once per frame
	void Update () {
		// _t rises 0.5 per second and caps at 1: after one second the object is half a unit up at
		// alpha 0.5.
		_t = Mathf.Min(1, _t + Time.deltaTime * .5f);
		transform.position = _startPosition + _endOffset * _t;
		var col = Color.white;
		col.a = 1 - _t;
		transform.GetComponent<Renderer>().material.color = col;
		
		if (_t >= 1) {
			DestroyObject(gameObject);
		}
	}
}
