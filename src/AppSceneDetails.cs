/*
 * Plain data classes for the app's content tree: AppDetails holds chapters, each AppChapter holds
 * an ordered list of scenes, and a scene is either a movie AppScene or a BattleDetails subclass.
 * The constructors give every field a default, so the XML loader only overwrites what it finds.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppScene
{
	public string name;
	public string movieName;
	public bool isBattle;
		
	public AppScene()
	{
		name = "NoName";
		movieName = "NoMovieName";
		isBattle = false;
	}
}
	
public class BattleDetails : AppScene
{
	public int targetNumMoves;
	public string musicLoop;
	public string introVO;
	public string midVO;
	public string outroVO;

	public string envPrefabName;
	
	public List<string> rangers;
	public List<string> enemies;
	public List<string> bosses;
		
	public BattleDetails()
	{
		// Set again here because the base constructor has already set it to false.
		isBattle = true;
		// Kept at 5 unless a duration element overrides it.
		targetNumMoves = 5;
			
		musicLoop = string.Empty;
		introVO = string.Empty;
		midVO = string.Empty;
		outroVO = string.Empty;
		envPrefabName = string.Empty;
			
		// The lists start empty and are never null, so callers can add to them or count them
		// without checks.
		rangers = new List<string>();
		enemies = new List<string>();
		bosses = new List<string>();
	}
}

public class AppChapter
{
	public bool isIAP;
	public string iapName;
	public string previewMovieName;
	public string title;
	public string assetFolderName;
	
	public List<AppScene> scenes;
	public Color color;
		
	public AppChapter()
	{
		isIAP = false;
		iapName = "iapNameMissing";
		previewMovieName = "movie name TODO";
		color = Color.white;
		title = "Chapter Title X";
		assetFolderName = "folderNameTODO";
		scenes = new List<AppScene>();
	}
}
	
public class AppDetails
{
	public List<AppChapter> chapters;
		
	public AppDetails()
	{
		chapters = new List<AppChapter>();
	}
}
