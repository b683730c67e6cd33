/*
 * Builds a stack of parallax layer objects under this object and scrolls their textures sideways
 * by an offset given from outside. InitLayers must run before SetOffset, because SetOffset reads
 * _layers directly and needs the random base offsets that InitLayers stores in the same index
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
	//======================================
	// Private
	Vector3 _layerOffset = new Vector3(0.0f, 0.2f, 0.2f);

	float _offset = 0.0f;
	float _layerImageOffset = -0.1f;
	float _layerImageScaleMod = 0.5f;

	List<float> _baseOffsets = null;
	List<float> BaseOffsets
	{
		get
		{
			if (_baseOffsets == null)
			{
				_baseOffsets = new List<float>();
			}
			return _baseOffsets;
		}
	}

	List<GameObject> _layers = null;
	List<GameObject> Layers
	{
		get
		{
			if (_layers == null)
			{
				_layers = new List<GameObject>();
			}
			return _layers;
		}
	}
	
	public void InitLayers(int numLayers)
	{
		for (int i = 0; i < numLayers; i++)
		{
			Layers.Add(st.Utils.Instantiate("Prefabs/ChapterSelect/ParallaxLayerPrefab"));
			Layers[_layers.Count - 1].transform.SetParent(this.gameObject.transform);

			// Each layer moves further along y and z by the offset vector times its index, so
			// layer 2 sits 0.4 higher and 0.4 further in z.
			Layers[_layers.Count - 1].transform.position = this.transform.position + (_layerOffset * i);
			
			Vector3 newScale = (Layers[_layers.Count - 1].transform.localScale) * (1 + (i * _layerImageScaleMod));
			Layers[_layers.Count - 1].transform.localScale = newScale;

			// Alpha drops with index: with 4 layers, layer 0 gives 4/4*1.1 clamped to 1, layer 1
			// gives 0.825, and layer 3 gives 0.275.
			float colorModi = Mathf.Clamp(((float) (numLayers - i)) / ((float)numLayers) * 1.1f, 0, 1);
			Color layerColor = Layers[_layers.Count - 1].GetComponent<Renderer>().material.color;
			layerColor.a = colorModi;
			Layers[_layers.Count - 1].GetComponent<Renderer>().material.color = layerColor;

			// Gives each layer its own random starting texture position, stored at the same index
			// as the layer.
			BaseOffsets.Add(UnityEngine.Random.Range(0.0f, 1.0f));
		}
	}

	public void SetOffset (float offset)
	{
		_offset = offset;
		for ( int i = 0; i < _layers.Count; ++i )
		{
			// Higher-index layers scroll faster, by -0.1*(1+i) texture units per unit of offset,
			// so at offset 1 layer 0 moves -0.1 and layer 2 moves -0.3.
			float layerMod = 1.0f  + ( ( 1.0f) * i );
			_layers[i].GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", 
			                                                               new Vector2( BaseOffsets[i] + ( _layerImageOffset * layerMod * _offset ), 0.0f ) );
		}
	}

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
