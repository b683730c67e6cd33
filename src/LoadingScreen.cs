using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The LoadingScreen scene's loader: closes the UI modules of the scene left (menus and displays would otherwise stay
/// over the next scene and block its touches) and goes on to the scene AppController was asked for.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	void Start()
	{
		if (FindObjectOfType<UIManager>() != null)
		{
			UIManager.Instance.RemoveAllModules();
		}
		SceneManager.LoadScene(AppController.Instance.sceneToLoad);
	}
}
