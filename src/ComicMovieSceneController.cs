/*
 * Plays the current scene's movie full screen on start. Once more than half a second of frame time
 * has built up, it asks GameData to move on to the next scene.
 */
using UnityEngine;


public class ComicMovieSceneController : MonoBehaviour {
	
	float _time;
	
	string GetMoviePath()
	{
		string path = "Movies/";
		// The movie name is looked up through the current chapter and scene indexes. A name "abc"
		// gives "Movies/abc.mp4".
		path += GameData.Instance._appDetails.chapters[GameData.Instance._currentChapter].scenes[GameData.Instance._currentScene].movieName;
		path += ".mp4";
		return path;
	}
	// Use this for initialization
	void Start () {
		string moviePath = GetMoviePath();
		Debug.Log( "Loading movie : " + moviePath );
		Handheld.PlayFullScreenMovie( moviePath, Color.black, FullScreenMovieControlMode.Full );
	}
	
	// Update is called once per frame
	void Update () {
		_time += Time.deltaTime;
		if( _time > 0.5f ) {
			GameData.Instance.GoToNextScene();
		}
	}
}
