/*
 * Opens the UI module prefab named in the inspector through UIManager when the scene starts.
 */
using UnityEngine;
using st;

public class UIModuleTestScript : MonoBehaviour
{
	public string _prefabToCreate = string.Empty;

	// Use this for initialization
	void Start ()
	{
		UIManager.Instance.InstantiateUIModule(_prefabToCreate);
	}
}
