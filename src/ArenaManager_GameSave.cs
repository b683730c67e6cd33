/*
 * Keeps arena results per challenge ID, both in memory and in one binary file under the persistent
 * data path. The file is loaded lazily on first use. Lookups for unknown IDs fall back to
 * defaults, and every UpdateScore writes the whole save back. Loading deserializes through
 * ArenaSaveBinder, which resolves only the listed save types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class ChallengeScore
{
	public int numStars;
	public int highScore;

	public string uniqueID = "NotSet";
}

[System.Serializable]
public class ArenaGameSave
{
	public List<ChallengeScore> challengeScores = new List<ChallengeScore>();
}



/// <summary>
/// Matches the requested full type name against the list and ignores the assembly name. Any other
/// name throws SerializationException, which ends the load.
/// </summary>
class ArenaSaveBinder : SerializationBinder
{
	static readonly Type[] _allowedTypes = { typeof(ArenaGameSave), typeof(ChallengeScore), typeof(ChallengeScore[]), typeof(List<ChallengeScore>) };

	public override Type BindToType(string assemblyName, string typeName)
	{
		foreach(Type allowed in _allowedTypes)
		{
			if(allowed.FullName == typeName)
			{
				return allowed;
			}
		}
		throw new SerializationException("Unexpected type in arena save file : " + typeName);
	}
}



public static class ArenaSaveLoad
{
	static bool _hasLoaded = false;
	static string _arenaSaveFile = "/stArenaSavedGameTest_1.gd";
	static ArenaGameSave _arenaSavedGame = new ArenaGameSave();
	
	
	/// <summary>
	/// For an unknown ID this returns a fresh record that is never added to the save, so changes
	/// made to it are not stored.
	/// </summary>
	public static ChallengeScore GetChallengeScore(string uniqueID)
	{
		ArenaGameSave _save = GetArenaSavedGame();
		
		foreach(ChallengeScore _score in _save.challengeScores)
		{
			if(_score.uniqueID == uniqueID)
			{
				return _score;
			}
		}
		
		ChallengeScore _challengeScore = new ChallengeScore();
		_challengeScore.uniqueID = uniqueID;
		return _challengeScore;
	}
	
	public static int GetHighScore(string uniqueID)
	{
		ArenaGameSave _save = GetArenaSavedGame();
		
		foreach(ChallengeScore _score in _save.challengeScores)
		{
			if(_score.uniqueID == uniqueID)
			{
				return _score.highScore;
			}
		}
		
		return 0;
	}
	
	
	/// <summary>
	/// Stars and high score keep their maxima independently, so the stored pair can come from
	/// different runs: stored 2 stars and 5000 plus new 3 and 4000 gives 3 and 5000.
	/// </summary>
	public static void UpdateScore(string uniqueID, int numStars, int highScore)
	{
		ArenaGameSave _save = GetArenaSavedGame();
		
		foreach(ChallengeScore _score in _save.challengeScores)
		{
			if(_score.uniqueID == uniqueID)
			{
				_score.numStars = Mathf.Max(_score.numStars, numStars);
				_score.highScore = Mathf.Max(_score.highScore, highScore);
				
				ArenaSave();
				return;
			}
		}
		
		
		
		ChallengeScore _challengeScore = new ChallengeScore();
		_challengeScore.uniqueID = uniqueID;
		_challengeScore.numStars = numStars;
		_challengeScore.highScore = highScore;
		_save.challengeScores.Add(_challengeScore);
		
		ArenaSave();
		return;
	}
	
	
	
	public static ArenaGameSave GetArenaSavedGame()
	{
		if(!_hasLoaded)
		{
			ArenaLoad();
		}
		
		return _arenaSavedGame;
	}
	
	
	
	public static void ArenaSave()
	{
		// Loading first stops the empty default save from overwriting a file that has not been
		// read yet.
		if(!_hasLoaded)
		{
			ArenaLoad();
		}
		
		BinaryFormatter bf = new BinaryFormatter();
		string fileToSave = Application.persistentDataPath + _arenaSaveFile;
		
		FileStream file = File.Create (fileToSave);
		bf.Serialize(file, _arenaSavedGame);
		file.Close();
	}


	public static void ArenaLoad()
	{
		// The flag is set before reading, so a load is attempted only once. If there is no file,
		// the empty default save stays in place.
		_hasLoaded = true;

		string fileToLoad = Application.persistentDataPath + _arenaSaveFile;
		if(File.Exists(fileToLoad))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new ArenaSaveBinder();
			FileStream file = File.Open(fileToLoad, FileMode.Open);
			_arenaSavedGame = (ArenaGameSave)bf.Deserialize(file);
			file.Close();
			
			Debug.Log("Loaded ARENA save file from : " + fileToLoad);
		}
		else
		{
			Debug.Log("No ARENA save file exists at : " + fileToLoad);
		}
	}
}
