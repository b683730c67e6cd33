/*
 * Holds the game's saved state in one serializable GameSave: chapter and scene progress, star
 * scores, per-move-type difficulty, ranger levels and unlocked chapters. It writes and reads that
 * state as a binary file under the platform's persistent data path. SaveLoad keeps one static
 * GameSave that is loaded on first access. Several setters in the data classes call SaveLoad.Save
 * themselves, so those changes are written at once, while the others wait for the next Save.
 * Loading goes through a binder that lets the deserializer create only allowed types.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

/// <summary>
/// Reached flags for up to ten scenes of one chapter, indexed by scene number; a new instance
/// starts with every scene unreached.
/// </summary>
[System.Serializable]
public class ChapterProgress
{
  private const int maxScenes = 10;
  public bool[] hasBeenReached;

  public ChapterProgress()
  {
    hasBeenReached = new bool[maxScenes];
    for (int i = 0; i < maxScenes; ++i)
    {
      hasBeenReached[i] = false;
    }
  }

  public void SetReached(int scene)
  {
    // Scenes of 10 or more are rejected with an error. The save below writes SaveLoad's GameSave,
    // so this flag reaches disk only when this object belongs to it.
    if (scene >= maxScenes)
    {
      Debug.LogError("Scene over max scene in 'ChapterProgress::SetReached()'. Scene = " + scene);
      return;
    }
    hasBeenReached[scene] = true;

    SaveLoad.Save();
  }
}

/// <summary>
/// Per-chapter reached flags for up to ten chapters, plus the last chapter, scene and battle scene
/// launched and a chapter to start on.
/// </summary>
[System.Serializable]
public class AppProgress
{
  private const int maxChapters = 10;
  public ChapterProgress[] chapters;
  private const int _firstSceneInChapter = 0;
  private const int _lastSceneInChapter = 6;   
  private const int _lastChapterInApp = 6;
  private int lastChapterVisited;
  private int lastSceneVisited;
  private int lastBattleSceneVisited;
  private int _chapterToStartOnAfterIAPPurchase;

  //************** Constructor
  public AppProgress()
  {
    chapters = new ChapterProgress[maxChapters];
    for (int i = 0; i < maxChapters; ++i)
    {
      chapters[i] = new ChapterProgress();
    }
  }

  public void SetMostRecentChapterAndSceneLaunched(int mostRecentChapter, int mostRecentScene )
  {
    lastChapterVisited = mostRecentChapter;
    // Launching a chapter also overwrites the value that SetMostRecentChapterStoppedOn sets, so
    // the later of the two calls wins.
    _chapterToStartOnAfterIAPPurchase = mostRecentChapter;
    lastSceneVisited = mostRecentScene;
    // lastBattleSceneVisited changes only when the launched scene is one of the three battle
    // indices; other scenes leave the previous battle in place.
    if(mostRecentScene == (int)GlobalVariables.BattleSceneIndexs.firstBattle ||
      mostRecentScene == (int)GlobalVariables.BattleSceneIndexs.secondBattle ||
      mostRecentScene == (int)GlobalVariables.BattleSceneIndexs.thirdBattle)
    {
        lastBattleSceneVisited = mostRecentScene;
    }

    SaveLoad.Save();
  }

  public void SetMostRecentChapterStoppedOn(int chapter)
  {
    // Unlike the launch setter, this does not call Save; the value is written with the next save.
    _chapterToStartOnAfterIAPPurchase = chapter;
  }

  public int GetMostRecentChapterLaunched()
  {
    return lastChapterVisited;
  }

  public int GetMostRecentSceneLaunched()
  {
      return lastSceneVisited;
  }

  public int GetMostRecentBattleSceneLaunched()
  {
      return lastBattleSceneVisited;
  }

  public int GetMostRecentChapterStoppedOn()
  {
    return _chapterToStartOnAfterIAPPurchase;
  }

  public void SetReached(int chapter, int scene)
    {
      //Analytics
      if (chapter >= maxChapters)
      {
          Debug.LogError("Scene over max chapters in 'AppProgress::SetReached()'. Chapter = " + chapter);
          return;
      }
      // The analytics event fires only the first time a scene is reached, because the check runs
      // before the flag is set below.
      if ( !this.HasReached(chapter, scene) )
        PR_Analytics.Instance.SceneReachedEvent(chapter, scene);

      chapters[chapter].SetReached(scene);
  }

  public void SetNextSceneReached(int chapter, int scene)
  {
    // Example: chapter 2, scene 6 marks chapter 3 scene 0 and then chapter 2 scene 7; chapter 6,
    // scene 6 marks nothing; chapter 2, scene 3 marks only scene 4. Each mark saves.
    if (scene >= _lastSceneInChapter)
    {
      if (chapter >= _lastChapterInApp)
      {
        return;
      }
      else
      {
        // set WIN/FINISHED scene
        this.SetReached(chapter + 1, _firstSceneInChapter);
      }
    }
    this.SetReached(chapter, scene + 1);
  }

  public void SetNextBattleInChapterReached(int chapter, int scene)
  {
    // From the third battle onward there is no later battle to mark, so nothing changes.
    if (scene >= (int)GlobalVariables.BattleSceneIndexs.thirdBattle)
    {
      return;
    }

    // Enum.GetValues returns the values sorted by value, and the cast needs the enum's underlying
    // type to be int. The loop marks the first battle index above the current scene.
    int[] enums = (int[])System.Enum.GetValues(typeof(GlobalVariables.BattleSceneIndexs));

    int max = enums.Length;
    for (int i = 0; i < max; ++i)
    {
      if (scene < enums[i])
      {
        this.SetReached(chapter, enums[i]);
        return;
      }
    }
  }

  public void SetNextChapterReached(int chapter)
  {
    if (chapter >= _lastChapterInApp)
    {
      return;
    }
    // set WIN/FINISHED scene
    this.SetReached(chapter + 1, _firstSceneInChapter); 

  }

  public bool HasReached(int chapter, int scene)
    {
      return chapters[chapter].hasBeenReached[scene];
  }

  public bool HasReachedEndOfChapter(int chapter)
    {
      // A chapter counts as finished once its scene at the Win index has been reached.
      return chapters[chapter].hasBeenReached[(int)GlobalVariables.BattleSceneIndexs.Win];
  }

  public bool HasFinishedLastChapterOfApp()
  {
    return HasReachedEndOfChapter(_lastChapterInApp);
  }

    public int LastReachedBattleSceneInChapter(int chapter)
    {
        int[] enums = (int[])System.Enum.GetValues(typeof(GlobalVariables.BattleSceneIndexs));

        int max = enums.Length;

        // Scans from the highest enum value down and returns the first reached one, falling back
        // to firstBattle when none has been reached.
        for (int i = max - 1; i >= 0; --i)
        {
            if (HasReached(chapter, (int)enums[i]))
            {
                return (int)enums[i];
            }
        }

        return (int)GlobalVariables.BattleSceneIndexs.firstBattle;

        
    }


}

/// <summary>
/// Best star count per scene for up to ten scenes of one chapter, starting at zero.
/// </summary>
[System.Serializable]
public class ChapterStars
{
  private const int maxScenes = 10;
  public int[] stars;

  public ChapterStars()
  {
    stars = new int[maxScenes];
    for (int i = 0; i < maxScenes; ++i)
    {
      stars[i] = 0;
    }
  }

  public void SetStars(int starsIn, int scene)
  {
    if (scene >= maxScenes)
    {
      Debug.LogError("Scene over max scene in 'SetStars()'. Scene = " + scene);
      return;
    }
    // Keeps the best result: with 2 stored, a new 1 leaves 2 and a new 3 stores 3.
    stars[scene] = Mathf.Max(stars[scene], starsIn);

    SaveLoad.Save();
  }
}

/// <summary>
/// Star records for up to ten chapters; SetStars checks the chapter bound and leaves the scene
/// bound to ChapterStars.
/// </summary>
[System.Serializable]
public class AppScores
{
  private const int maxChapters = 10;
  public ChapterStars[] chapters;

  public AppScores()
  {
    chapters = new ChapterStars[maxChapters];
    for (int i = 0; i < maxChapters; ++i)
    {
      chapters[i] = new ChapterStars();
    }
  }

  public void SetStars(int stars, int chapter, int scene)
    {
      if (chapter >= maxChapters)
      {
          Debug.LogError("Scene over max chapters in 'SetStars()'. Chapter = " + chapter);
          return;
      }
      chapters[chapter].SetStars(stars, scene);
  }

}

/// <summary>
/// One difficulty value from 0 to 1 for each move type, starting at 0.25. gt_numTypes is the count
/// used to size and walk the array, not a move type.
/// </summary>
[System.Serializable]
public class DifficultySettings
{
    public enum diffGameType
    {
        gt_punch = 0,
        gt_kick,
        gt_blaster,
        gt_saber,
        gt_guard,
        gt_heart,

        gt_numTypes,
    }

    private float[] _currentDifficulty;
    private const float _defaultStartingDifficulty = 0.25f;

    public DifficultySettings()
    {
      int numEnums = (int)diffGameType.gt_numTypes;
      _currentDifficulty = new float[numEnums];
      for(int type = 0; type < numEnums; ++type)
      {
        _currentDifficulty[type] = _defaultStartingDifficulty;
      }
    }

    public float GetCurrentDifficulty(diffGameType gameType)
    {
        return _currentDifficulty[(int)gameType];
    }


    public void ResetDifficulty()
    {
      int numEnums = (int)diffGameType.gt_numTypes;
      for (int type = 0; type < numEnums; ++type)
      {
        _currentDifficulty[type] = _defaultStartingDifficulty;
      }

      SaveLoad.Save();
  }

  public void FightEndReduction()
  {
    int numEnums = (int)diffGameType.gt_numTypes;
    for (int type = 0; type < numEnums; ++type)
    {
      // Scales every type down by 15% without saving: 0.25 becomes 0.2125.
      _currentDifficulty[type] *= 0.85f;
    }
  }

  public void UpdateDifficulty(float score, diffGameType type)
    {
        // In an arena challenge battle, the score and the difficulty it was earned at are passed
        // on before the difficulty changes.
        if(ArenaManager.Instance.IsArenaChallengeBattle())
        {
            ArenaManager.Instance.AddScore(score, _currentDifficulty[(int)type], type);
        }

    float diffChangeMod = 0.0f;

    // Scores are measured against 0.75, and a gap of 0.25 or more gives the full step of 0.1.
    // Example: a score of 0.5 gives -0.1; a score of 0.9 gives a gap of 0.15, diffT 0.6 and +0.06;
    // exactly 0.75 gives 0.
    if (score < 0.75f)
    {
      float diffToken = Mathf.Clamp((0.75f - score), 0, _defaultStartingDifficulty);
      float diffT = diffToken / _defaultStartingDifficulty;
      diffChangeMod = -diffT * 0.1f;
    }
    else
    {
      float diffToken = Mathf.Clamp((score - 0.75f), 0.0f, _defaultStartingDifficulty);
      float diffT = diffToken / _defaultStartingDifficulty;
      diffChangeMod = diffT * 0.1f;
    }

    int numEnums = (int)diffGameType.gt_numTypes;
    for (int i = 0; i < numEnums; ++i)
    {
      // The played type gets the full change and every other type a tenth of it, so with +0.06 the
      // others rise by 0.006. Each value is then clamped to 0 to 1.
      if (i == (int)type)
      {
        _currentDifficulty[i] += diffChangeMod;
      }
      else
      {
        _currentDifficulty[i] += diffChangeMod * 0.1f;
      }
      _currentDifficulty[i] = Mathf.Clamp(_currentDifficulty[i], 0.0f, 1.0f);
    }
 
    SaveLoad.Save();
    }
}

/// <summary>
/// Level and partial XP for eight rangers, looked up by name; every ranger starts at level 1 with
/// no XP.
/// </summary>
[System.Serializable]
public class RangersLevelStatus
{
  private const int numRangers = 8;
  private int[] levels = new int[numRangers];
  private float[] extraXP = new float[numRangers];

  //**************** Constructor
  public RangersLevelStatus()
  {
    for (int i = 0; i < levels.Length; ++i)
    {
      levels[i] = 1;
    }

    for (int i = 0; i < extraXP.Length; ++i)
    {
      extraXP[i] = 0.0f;
    }
  }

  public void AddXP(string rangerName)
  {
    AddXP(rangerName, 1.0f);
  }

  public void AddXP(string rangerName, float amount)
  {
    int rangerIndex = GetRangerIndex(rangerName);
    // The threshold is read from the current level before the XP is added.
    float xpToLevelUp = GetXpToNextLevel(rangerIndex);

    extraXP[rangerIndex] += amount;

    // Reaching the threshold resets XP to zero and adds one level, dropping any excess, so a call
    // gains at most one level. Example: at level 1 the threshold is 1.2; one AddXP of 1 leaves
    // 1.0, and a second makes 2.0, which moves to level 2 with 0 XP.
    if (extraXP[rangerIndex] >= xpToLevelUp)
    {
      extraXP[rangerIndex] = 0.0f;
      ++levels[rangerIndex];
    }
  }

  private float GetXpToNextLevel(int rangerIndex)
  {
    float xpToLevelUp = 1.0f;
    // Level 1 needs 1.2 XP and level 5 needs 2.0.
    xpToLevelUp += ((float)levels[rangerIndex]) / 5.0f;
    return xpToLevelUp;
  }

  public float GetXpT(string rangerName)
  {
    int rangerIndex = GetRangerIndex(rangerName);
    float xpToLevelUp = GetXpToNextLevel(rangerIndex);
    float xp = extraXP[rangerIndex];

    // The fraction of the way to the next level; AddXP keeps it below 1.
    return xp / xpToLevelUp;
  }

  public float GetXpT(GameObject ranger)
  {
    return GetXpT(ranger.name);
  }
  public int GetLevel(GameObject ranger)
  {
    int rangerIndex = GetRangerIndex(ranger.name);
    return levels[rangerIndex];
  }

  public int GetLevel(string rangerName)
  {
    int rangerIndex = GetRangerIndex(rangerName);
    return levels[rangerIndex];
  }

  private int GetRangerIndex(string rangerName)
  {
    switch (rangerName)
    {
      case ("red"):
        {
          return 0;
        }
      case ("black"):
        {
          return 1;
        }
      case ("blue"):
        {
          return 2;
        }
      case ("green"):
        {
          return 3;
        }
      case ("pink"):
        {
          return 4;
        }
      case ("megazord_PR"):
        {
          return 5;
        }
      case ("megazord_ST"):
        {
          return 6;
        }
      case ("megazord_SR"):
        {
          return 7;
        }
      default:
        {
          // Unknown names log an error and use index 0, the slot for red.
          Debug.LogError("invalid ranger name in RangersLevelStatus.GetRangerIndex():" + rangerName);
          return 0;
        }
    }
  }
}

/// <summary>
/// Everything written to disk, with defaults for a new game: two chapters unlocked and each part
/// newly constructed.
/// </summary>
[System.Serializable]
public class GameSave
{
  public int chaptersUnlocked  = 2;
  public TutorialProgress tutorials = new TutorialProgress();
  public RangersLevelStatus rangerLevels = new RangersLevelStatus();
  public DifficultySettings difficulty = new DifficultySettings();
  public AppProgress progress = new AppProgress();
  public AppScores scores = new AppScores();
}



// This is the infamous Static Save Load Script
public static class SaveLoad
{
  private static bool _hasLoaded = false;                                                              // This bool focuses on if you have done the save / load ops, otherwise you lose your progress.
  /// <summary>
  /// Appended to Application.persistentDataPath, so it starts with a slash; changing the name means
  /// Load no longer finds earlier save files.
  /// </summary>
  private static string _saveFile = "/stSavedGamesTest_14.gd";

  /// <summary>
  /// Starts as a fresh GameSave, which Load replaces only when a save file is read successfully.
  /// </summary>
  private static GameSave _savedGame = new GameSave();

  // Restricts the save file to the game's own types, primitives, enums, strings, arrays and generic collections of those.
  internal sealed class SaveGameBinder : SerializationBinder
  {
    /// <summary>
    /// Called by the formatter for each type named in the file; a type that cannot be found or is
    /// not allowed makes deserialization throw, which Load catches.
    /// </summary>
    public override System.Type BindToType(string assemblyName, string typeName)
    {
      System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
      if (type == null || !IsAllowed(type))
      {
        throw new SerializationException("Unexpected type in save file: " + typeName);
      }
      return type;
    }

    private static bool IsAllowed(System.Type type)
    {
      // Arrays are judged by their element type, so ChapterProgress[] and bool[] pass.
      if (type.IsArray)
        return IsAllowed(type.GetElementType());
      if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
        return true;
      // A generic type needs every type argument allowed and a definition from
      // System.Collections.Generic in the core library: List<int> passes, but a List of a type
      // from another assembly fails.
      if (type.IsGenericType)
      {
        foreach (System.Type arg in type.GetGenericArguments())
        {
          if (!IsAllowed(arg))
            return false;
        }
        type = type.GetGenericTypeDefinition();
      }
      // Non-generic types pass only when they are declared in the same assembly as GameSave, such
      // as the progress and settings classes here.
      return type.Assembly == typeof(GameSave).Assembly ||
        (type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic");
    }
  }


  public static GameSave GetSavedGame()
  {
    // The first access reads the file and later ones return the same object, so all callers share
    // and change one instance.
    if (!_hasLoaded)
      Load();

    return _savedGame;
  }

  public static void Save()
  {
    // Loading first keeps a Save made before any Get from overwriting an existing file with the
    // default GameSave.
    if (!_hasLoaded)
      Load();

    BinaryFormatter bf = new BinaryFormatter();
    string path = Application.persistentDataPath + _saveFile;                                  // This is Application Folder for the platform. 
    // File.Create replaces any existing file, so the whole GameSave is rewritten on every call.
    FileStream stream = File.Create(path);                               // This creates a file and opens a Stream
    bf.Serialize(stream, _savedGame);                                                          // This makes a binary conversion dumping it on the stream    All Option vars saved ....


    stream.Close();                      // This is the safe method of closing the Stream...
  }

  //********* Private Methods
  private static void Load()
  {
    // Set before reading so that Save calls made during the load do not load again; if the file
    // can't be read, the defaults stay in use.
    _hasLoaded = true;

    string path = Application.persistentDataPath + _saveFile;   

    if (File.Exists(path))
    {
      BinaryFormatter bf = new BinaryFormatter();
      // The binder is set only for loading, where it limits the types the file may create.
      bf.Binder = new SaveGameBinder();
      FileStream stream = File.Open(path, FileMode.Open);

      try
      {
        // If this read fails, the default GameSave stays in place, and the next Save writes those
        // defaults over the unreadable file.
        _savedGame = (GameSave)bf.Deserialize(stream);
        Debug.Log("Loaded save file from : " + path);
      }
      catch (SerializationException e)
      {
        Debug.LogError("Unreadable save file at : " + path + " (" + e.Message + ")");
      }
      stream.Close();
    }
    else
    {
      Debug.Log("No save file exists at : " + path);
    }
  }
}
