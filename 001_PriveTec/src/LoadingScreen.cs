using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The LoadingScreen scene's loader: goes on to the scene AppController was asked for.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	void Start()
	{
		SceneManager.LoadScene(AppController.Instance.sceneToLoad);
	}
}
