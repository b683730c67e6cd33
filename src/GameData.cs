/*
 * A singleton that holds the parsed chapter and scene structure, the save data, and the current
 * chapter and scene cursor. The first Instance access parses the XML resource into AppDetails and
 * then loads the saved game. GoToNextScene moves the cursor across chapter boundaries, records
 * progress and hands navigation to AppController. It stops early at the end of the app or at an
 * unpurchased IAP chapter. GetNextSceneForChapter and the scene-type queries read the same cursor.
 */
using System;
using System.Xml;
using UnityEngine;

public class GameData
{
    /// <summary>
    /// Save data from SaveLoad; its progress records which chapter and scene were reached and which
    /// was launched last.
    /// </summary>
    public GameSave data;
    private static GameData _instance;

    public AppDetails _appDetails;

    /// <summary>
    /// An index into the current chapter's scenes list; the constructor starts it at 3.
    /// </summary>
    public int _currentScene;

    /// <summary>
    /// An index into _appDetails.chapters; the constructor starts it at 5.
    /// </summary>
    public int _currentChapter;

    /// <summary>
    /// Read, and cleared after use, in GetNextSceneForChapter.
    /// </summary>
    public bool _isCurrentBattleCompleted;

    public GameData()
    {
        _currentChapter = 5;
        _currentScene = 3;
        
        // Load data from xml
        TextAsset displayText = Resources.Load("Data/gamexmldata") as TextAsset;
        // Parsing runs in the constructor, so the first Instance access pays for loading and
        // parsing the whole XML.
        LoadData(displayText.text);

        // Load data from saved game
        data = SaveLoad.GetSavedGame();
    }

    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameData();
            }

            return _instance;
        }
    }

    /// <summary>
    /// With 7 scenes per chapter, scene 6 of chapter 2 becomes index 7, which rolls over to chapter
    /// 3 scene 0. Moving past the last chapter wraps to chapter 0 and returns to the main menu.
    /// </summary>
    public void GoToNextScene()
    {
        _currentScene++;

        // We need to go to the next Chapter!
        if (_currentScene >= _appDetails.chapters[_currentChapter].scenes.Count)
        {
            _currentScene = 0;
            _currentChapter++;

            // At the end, progress stores chapter 0 scene 0 as the most recent launch, but
            // SetReached is not called.
            if (_currentChapter >= _appDetails.chapters.Count)
            {
                Debug.Log("Reached End of app");
                _currentChapter = 0;
                data.progress.SetMostRecentChapterAndSceneLaunched(_currentChapter, _currentScene);
                AppController.Instance.GoToMainMenu();
                return;
            }

            // An IAP chapter blocks entry unless it has been purchased. Its scene 0 is recorded as
            // reached and launched, and the main menu opens the upsell for its iapName instead of
            // the scene.
            if (_appDetails.chapters[_currentChapter].isIAP &&  ShouldIncludeIAPCheck() && !AppController.Instance.HasPurchasedIAP(_appDetails.chapters[_currentChapter].iapName))
            {
                Debug.Log("reached iap pay wall");
                data.progress.SetMostRecentChapterAndSceneLaunched(_currentChapter, _currentScene);
                data.progress.SetReached(_currentChapter, _currentScene);
                AppController.Instance.GoToMainMenuAndLaunchUpsell(_appDetails.chapters[_currentChapter].iapName);
                return;
            }
        }

        data.progress.SetMostRecentChapterAndSceneLaunched(_currentChapter, _currentScene);
        data.progress.SetReached(_currentChapter, _currentScene);
        AppController.Instance.GoToScene(_currentChapter, _currentScene);
    }

    private bool ShouldIncludeIAPCheck()
    {
        return true;
    }

    public bool ShouldAllowContinueAfterBattleLoss()
    {
        // Allowed only when saved progress has already reached the scene after the current one.
        return data.progress.HasReached(_currentChapter, _currentScene + 1);
    }
	
	/// <summary>
	/// For another chapter, returns 0 if its end was reached, otherwise the scene before its last
	/// reached battle; a battle at 3 gives 2. For the current chapter, an unfinished battle gives
	/// the scene before it (scene 5 gives 4), and every other case gives 0.
	/// </summary>
	public int GetNextSceneForChapter(int chapter)
	{
		// Not on the current chapter at all, so any battles before this are complete, and we return the last battle in the Chapter
		if (chapter != _currentChapter)
		{
			if (data.progress.HasReachedEndOfChapter(chapter))
			{
				return 0;
			}
			
			int lastBattle = data.progress.LastReachedBattleSceneInChapter(chapter);
		
			int sceneIndex = lastBattle - 1;

			return sceneIndex;
		}
		
		// If it is the current scene
		if (IsCurrentSceneABattleScene())
		{
			if (!_isCurrentBattleCompleted)
			{
				return (_currentScene - 1);
			}
			else
			{
				// Clearing the flag makes completion count once; a second call for the same battle
				// returns the scene before the battle again.
				_isCurrentBattleCompleted = false;
			}
		}
		
		// Either ended on a movie scene or a battle with was completed, so we move on
		if (IsCurrentSceneLastSceneInChapter())
		{
			return 0;
		}

		return 0;
	}

	public bool IsCurrentSceneABattleScene()
	{
        // Battle scenes are fixed at indices 1, 3 and 5 whatever isBattle flags were loaded.
        if (_currentScene == (int)GlobalVariables.BattleSceneIndexs.FIRST_BATTLE ||
            _currentScene == (int)GlobalVariables.BattleSceneIndexs.SECOND_BATTLE ||
            _currentScene == (int)GlobalVariables.BattleSceneIndexs.THIRD_BATTLE)
		{
			return true;
		}
		
		return false;
	}

	public bool IsCurrentSceneLastSceneInChapter()
	{
		// True when the index equals Count - 1; with 7 scenes that is scene 6.
		if (_currentScene == _appDetails.chapters[_currentChapter].scenes.Count - 1)
		{
			return true;
		}
		
		return false;
	}

    private void LoadData(string xmlText)
    {
        // XML object
        XmlDocument xmlDoc = new XmlDocument();  

        // Load the XMl text
        xmlDoc.LoadXml(xmlText);
        // GetElementsByTagName searches all descendants, so chapter elements are collected in
        // document order wherever they sit.
        XmlNodeList xmlDescription = xmlDoc.GetElementsByTagName("chapter");
       
        // Load in the AppDetails from the XML
        _appDetails = LoadAppDetails(xmlDescription);
    }

    private AppDetails LoadAppDetails(XmlNodeList AppDesc)
    {
        AppDetails appDetails = new AppDetails();
        foreach (XmlNode scene in AppDesc)
        {
            if (scene.Name == "chapter")
            {
                appDetails.chapters.Add(LoadChapter(scene));
            } 
        }

		// Colors are set by index, so the XML must hold at least seven chapters or this throws
		// ArgumentOutOfRangeException.
		appDetails.chapters[0].color = Color.green;
		appDetails.chapters[1].color = Color.white;
		appDetails.chapters[2].color = Color.yellow;
		
		appDetails.chapters[3].color = Color.green;
		appDetails.chapters[4].color = Color.white;
		appDetails.chapters[5].color = Color.yellow;
		
		appDetails.chapters[6].color = Color.green;

        return appDetails;
    }

    private AppChapter LoadChapter(XmlNode ChapterNode)
    {
        AppChapter chapter = new AppChapter();

        // Both attributes are required. A missing one makes the Attributes indexer return null,
        // and reading .Value then throws.
        chapter.title = ChapterNode.Attributes["title"].Value;
        chapter.assetFolderName = ChapterNode.Attributes["assetFolderName"].Value;
       
        foreach (XmlNode node in ChapterNode)
        {
            // An IAP child marks the chapter as purchasable and adds no scene.
            if (node.Name == "IAP")
            {
                chapter.isIAP = true;
                chapter.iapName = node.Attributes["name"].Value;
                chapter.previewMovieName = node.Attributes["previewMovie"].Value;
            } 
            if (node.Name == "comicMovie")
            {
                chapter.scenes.Add(LoadComicScene(node));
            }
            else if (node.Name == "battle")
            {
                // Battles share the scenes list with movies; isBattle marks which entries are
                // BattleDetails.
                chapter.scenes.Add((AppScene) LoadBattleDetails(node));
            }
        }

        return chapter;
    }

    private AppScene LoadComicScene(XmlNode comicScene)
	{
		return new AppScene()
        {
            name = "ComicMovieScene",
            movieName = comicScene.Attributes["movieName"].Value,
            isBattle = false,
        };     
	}

    private BattleDetails LoadBattleDetails(XmlNode battle)
	{
		BattleDetails battleDetails = new BattleDetails();
		battleDetails.name = "BattleScene";
		battleDetails.isBattle = true;

		// Children are matched by name and unknown names are ignored. A repeated element
		// overwrites the earlier value, except rangers, enemies and bosses, which append.
		foreach (XmlNode node in battle)
		{
			if (node.Name == "musicLoop")
			{
				battleDetails.musicLoop = node.Attributes["name"].Value;
			} 
			
			if (node.Name == "introVO")
			{
				battleDetails.introVO = node.Attributes["name"].Value;
			}
			
			if (node.Name == "midVO")
			{
				battleDetails.midVO = node.Attributes["name"].Value;
			}
			else if (node.Name == "outroVO")
			{
				battleDetails.outroVO = node.Attributes["name"].Value;
			}
			else if (node.Name == "duration")
			{
				// int.Parse throws FormatException on text that is not an integer.
				battleDetails.targetNumMoves = int.Parse(node.Attributes["numMoves"].Value);
			}
			else if (node.Name == "environment")
			{
				battleDetails.envPrefabName = node.Attributes["name"].Value;
			}
			else if (node.Name == "rangers")
			{
				// Every child of rangers is read, whatever its element name.
				foreach (XmlNode rangerNode in node)
				{
					battleDetails.rangers.Add(rangerNode.Attributes["name"].Value);
				}
			}
			else if (node.Name == "enemies")
			{
				foreach (XmlNode enemyNode in node)
				{					
					// Children that are neither enemy nor boss are skipped.
					if (enemyNode.Name == "enemy")
					{ 
						battleDetails.enemies.Add(enemyNode.Attributes["name"].Value);
					}
					else if (enemyNode.Name == "boss")
					{
						battleDetails.bosses.Add(enemyNode.Attributes["name"].Value);
					}
				}
			}
		}
		
		return battleDetails;
	}
}
