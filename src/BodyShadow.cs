/*
 * Sizes and positions a ground shadow each frame from the x and z extents of its parent's rendered
 * children, and can fade it out and destroy it. Init must run first, since Update returns until it
 * has. The x and z extents become the local x and y scale, and a bone child projected to the
 * ground sets the position.
 */
using UnityEngine;
using System.Collections;

public class BodyShadow : MonoBehaviour
{
	private Transform _parentTransform = null;
	private Material _thisMaterial = null;

	private bool _isInited = false;

	private Color _shadowColor = Color.white;

	private float _shadowAlphaMultiplier = 1;

	public void Init(Transform parent)
	{
		_parentTransform = parent;
		_thisMaterial = GetComponent<Renderer>().material;

		_isInited = true;

		// Sizes the shadow immediately instead of waiting for the next frame.
		Update();
	}

	void Update()
	{
		if(!_isInited){
			return;
		}

		//Calculate how large to make it based on the body dimensions
		Vector3 min = new Vector3(1000, 0, 1000);
		// Any real bounds replace these starting values; if no child contributes, each extent
		// stays 2000 and the scale becomes 1000.
		Vector3 max = -min;

		Vector3 centerPos = new Vector3(0,0,0.01f);

		for(int i = 0; i < _parentTransform.childCount; i++)
		{
			var child = _parentTransform.GetChild(i).gameObject;

			// Being first in the chain, a child with a renderer always counts toward the bounds
			// and never reaches the name cases below.
			if(child.transform != _parentTransform && child != gameObject && child.transform.GetComponent<Renderer>() != null)
			{
				Bounds b = child.transform.GetComponent<Renderer>().bounds;

				if(b.min.x < min.x){
					min.x = b.min.x;
				}
				if(b.min.z < min.z){
					min.z = b.min.z;
				}
				if(b.max.x > max.x){
					max.x = b.max.x;
				}
				if(b.max.z > max.z){
					max.z = b.max.z;
				}
			//IceAge exception, all knight bodies are organized a bit differently
			}else if(child.name == "grp_iceAge"){
				for(int j = 0; j < child.transform.childCount; j++)
				{
					var child2 = child.transform.GetChild(j).gameObject;

					if(child2.transform != _parentTransform && child2 != gameObject && child2.transform.GetComponent<Renderer>() != null)
					{
						Bounds b = child2.transform.GetComponent<Renderer>().bounds;
						
						if(b.min.x < min.x){
							min.x = b.min.x;
						}
						if(b.min.z < min.z){
							min.z = b.min.z;
						}
						if(b.max.x > max.x){
							max.x = b.max.x;
						}
						if(b.max.z > max.z){
							max.z = b.max.z;
						}
					}
				}
			//Zord exception
			}else if(child.name.Contains("group1") && child.transform.Find("vivizord") != null){
				Bounds b = child.transform.Find("vivizord").GetComponent<Renderer>().bounds;
				
				if(b.min.x < min.x){
					min.x = b.min.x;
				}
				if(b.min.z < min.z){
					min.z = b.min.z;
				}
				if(b.max.x > max.x){
					max.x = b.max.x;
				}
				if(b.max.z > max.z){
					max.z = b.max.z;
				}
			}else if(child.name.Contains("Bip")){ //Center position is also based on the root bone position, or the base body bone
				centerPos = child.transform.position;
				centerPos.y = 0;
			}else if(child.name.Contains("AllosaurPelvis")){	//Exception for allosaur
				centerPos = child.transform.position;
				centerPos.y = 0;
			}
		}

		float boundsDiffX = Mathf.Abs(max.x - min.x);
		float boundsDiffZ = Mathf.Abs(max.z - min.z);

		float scalar = 0.5f;

		if(BattleScene.Instance != null && BattleScene.Instance.IsMegazordBattle()){
			scalar = 0.8f;
		}

		// Example: children spanning x from -1 to 1 and z from -0.5 to 0.5 give scale (1, 0.5, 1),
		// or (1.6, 0.8, 1) in a megazord battle.
		float scale = scalar * boundsDiffX;
		float scale2 = scalar * boundsDiffZ;

		Vector3 localScale = new Vector3(scale, scale2, 1);

		transform.localScale = localScale;
		transform.position = centerPos;
	}

	void FadeAwayShadow(float time)
	{
		StartCoroutine(ShadowFadeAwayCoroutine(time));
	}

	IEnumerator ShadowFadeAwayCoroutine(float targetTime)
	{
		// A zero time hides the shadow at once and, unlike the timed fade, leaves the object
		// alive.
		if(targetTime == 0){
			_shadowAlphaMultiplier = 0;
			_shadowColor = Color.white;
			_shadowColor.a = _shadowAlphaMultiplier;
			_thisMaterial.color = _shadowColor;
			yield break;
		}

		// Rate in alpha per second, so alpha 1 over 2 seconds fades at 0.5 per second; the clamp
		// keeps the rate between 0.05 and 100.
		float speed = Mathf.Clamp(_shadowAlphaMultiplier/targetTime, 0.05f, 100f);

		while(_shadowAlphaMultiplier > 0){
			_shadowAlphaMultiplier -= speed * Time.deltaTime;

			_shadowColor = Color.white;
			_shadowColor.a = _shadowAlphaMultiplier;
			_thisMaterial.color = _shadowColor;

			yield return null;
		}

		_shadowAlphaMultiplier = 0;
		GameObject.Destroy(gameObject);
	}
}
