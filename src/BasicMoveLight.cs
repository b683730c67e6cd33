/*
 * Moves the object around the position it had at Start: each axis follows its own sine wave, sized
 * by _positionVariation and with _speed cycles per second.
 */
using UnityEngine;

public class BasicMoveLight : MonoBehaviour {

	public Vector3 _positionVariation = new Vector3(15,5,10);
	public Vector3 _speed = new Vector3(0.1f, 0.15f, 0.08f);

	Vector3 _positionPhase;
	Vector3 _basePosition;

	// Use this for initialization
	void Start () {
		_positionPhase = Vector3.zero;
		_basePosition = this.transform.position;
	}
	
	// Update is called once per frame
	void Update () {

		_positionPhase += Time.deltaTime * _speed;
		
		Vector3 position;
		// With _speed.x 0.1, the phase reaches 1 after 10 seconds, so x swings between -15 and +15
		// once in that time.
		position.x = Mathf.Sin( _positionPhase.x * Mathf.PI * 2 )* _positionVariation.x;
		position.y = Mathf.Sin( _positionPhase.y * Mathf.PI * 2 )* _positionVariation.y;
		position.z = Mathf.Sin( _positionPhase.z * Mathf.PI * 2 )* _positionVariation.z;

		this.transform.position = _basePosition + position;
	}
}
