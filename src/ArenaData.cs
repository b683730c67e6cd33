/*
 * Loads arena challenge definitions from two XML text resources into one lazily created singleton,
 * sorting each challenge into a ranger or megazord list by its type attribute. Each challenge
 * holds battles numbered from 1 in document order, filled from duration, environment, rangers and
 * enemies nodes. Attributes marked random add placeholder entries repeated by their count.
 * GetChallenge searches by title ID across both lists. The data classes below supply defaults when
 * the XML omits a value.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class ArenaData
{

	// **************************************************
	private static ArenaData _instance;
	public static ArenaData Instance
	{
		// The first access runs the constructor, which reads and parses both resources.
		get {if(_instance == null) {_instance = new ArenaData();} return _instance;}
	}
	// **************************************************

	public ArenaDetails _arenaDetails;
	public bool _isCurrentBattleCompleted = false;

	public ArenaData ()
	{
		// Both files append into this one ArenaDetails, so a challenge's list depends on its type
		// attribute, not on the file it came from.
		_arenaDetails = new ArenaDetails();

		// If the resource is absent, the as-cast yields null and reading .text throws.
		TextAsset rangerChallengesText = Resources.Load("Data/ArenaRangerChallenges") as TextAsset;
		LoadData( rangerChallengesText.text );

		TextAsset megazordChallengesText = Resources.Load("Data/ArenaMegazordChallenges") as TextAsset;
		LoadData( megazordChallengesText.text );
	}

	/// <summary>
	/// Returns the first match by title ID, checking ranger challenges before megazord ones, so a
	/// duplicate ID in the megazord list is never reached; returns null when nothing matches.
	/// </summary>
	public ChallengeDetails GetChallenge(string challengeName)
    {
        foreach( ChallengeDetails challenge in _arenaDetails.RangerChallenges)
        {
           if( challenge.uniqueTitleStringID == challengeName )
           {
               return challenge;
           }
        }

        foreach( ChallengeDetails challenge in _arenaDetails.MegazordChallenges)
        {
           if( challenge.uniqueTitleStringID == challengeName)
           {
               return challenge;
           }
        }

        return null;
    }

	private void LoadData(string xmlText)
	{
		XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
		// With no resolver, the parser does not fetch external resources such as DTDs referenced
		// by the text.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(xmlText); // load the file.
		// Matches challenge elements at any depth, not only direct children of the root.
		XmlNodeList challengesNodes = xmlDoc.GetElementsByTagName("challenge"); // array of the challenge nodes.

		ParseChallengeDetails(challengesNodes);

	}

	private void ParseChallengeDetails(XmlNodeList challengesNodes)
	{
		// A challenge is added to its list before its attributes and battles are filled in; an
		// unknown type is logged and skipped, so its battles are never parsed.
		foreach (XmlNode challengesNode in challengesNodes)
		{
			string type = challengesNode.Attributes["type"].Value;
			ChallengeDetails challenge = new ChallengeDetails();

			switch(type)
			{
			case "ranger":
				_arenaDetails.RangerChallenges.Add(challenge);
				break;
			case "megazord":
				_arenaDetails.MegazordChallenges.Add(challenge);
				break;
			default:
				Debug.LogError("Invalid type encountered in colisium xml : " + type);
				continue;
			}


			// Challenges start locked; only iapLocked="false" unlocks one, and any other value or
			// a missing attribute keeps the lock.
			if(challengesNode.Attributes["iapLocked"] != null)
			{
				if(challengesNode.Attributes["iapLocked"].Value == "false")
				{
					challenge.isLockedBehindIAP = false;
				}
			}

			// This ID is the key GetChallenge matches on.
			challenge.uniqueTitleStringID = challengesNode.Attributes["uniqueTitleStringID"].Value;

			this.ParseBattleDetails(challenge, challengesNode);
		}
	}

	private void ParseBattleDetails(ChallengeDetails challenge,XmlNode challengesNode)
	{
		// index counts only battle elements, so a run of nodes such as note, battle, battle gives
		// round numbers 1 and 2.
		int index = 0;
		foreach (XmlNode battleNode in challengesNode)
		{
			if(battleNode.Name != "battle")
			{
				continue;
			}

			ChallengeBattleDetails battleDetails = new ChallengeBattleDetails();
			challenge.battles.Add(battleDetails);
			index++;
			battleDetails.roundNumber = index;

			foreach (XmlNode childNode in battleNode)
			{
				if( childNode.Name == "duration" )
				{
					// numMoves replaces the default target of 10 moves.
					battleDetails.targetNumMoves = int.Parse( childNode.Attributes["numMoves"].Value );
				}

				else if (childNode.Name == "environment")
				{
					battleDetails.envPrefabName = childNode.Attributes["name"].Value;
				}

				else if (childNode.Name == "rangers")
				{
					// randomRangers="3" adds three randomRanger placeholders; out-of-range counts
					// are only logged, so 0 adds none and 7 adds seven.
					if(childNode.Attributes["randomRangers"] != null)
					{
						battleDetails.hasRandomRangers = true;
						int random = int.Parse(childNode.Attributes["randomRangers"].Value);
						if(random < 1 || random > 5) 
						{
							Debug.LogError("Invalid rangers:random entry :" + childNode.Attributes["randomRangers"].Value);
						}
						for(int i = 0; i < random; i++)
						{
							battleDetails.rangers.Add( "randomRanger" );		
						}
					}
					// The attribute's value is ignored; its presence alone adds one randomMegazord
					// placeholder after any random rangers.
					if(childNode.Attributes["randomMegazord"] != null)
					{
						battleDetails.hasRandomMegazord = true;
						battleDetails.rangers.Add( "randomMegazord" );					
					}

					// Named rangers are appended after any placeholders, in document order.
					foreach (XmlNode challengerNode in childNode)
					{
						battleDetails.rangers.Add( challengerNode.Attributes["name"].Value );
					}
				}

				else if (childNode.Name == "enemies")
				{
					if(childNode.Attributes["vivex"] != null)
					{
						// The vivex and vivizord counts each add that many generic enemies; a
						// count below 1 is logged and adds none.
						int vivex = int.Parse(childNode.Attributes["vivex"].Value);
						if(vivex < 1) 
						{
							Debug.LogError("Invalid enemies:vivex entry :" + childNode.Attributes["vivex"].Value);
						}
						for(int i = 0; i < vivex; i++)
						{
							battleDetails.enemies.Add( "vivex" );		
						}
					}
					if(childNode.Attributes["vivizord"] != null)
					{
						int vivizord = int.Parse(childNode.Attributes["vivizord"].Value);
						if(vivizord < 1) 
						{
							Debug.LogError("Invalid enemies:vivizord entry :" + childNode.Attributes["vivizord"].Value);
						}
						for(int i = 0; i < vivizord; i++)
						{
							battleDetails.enemies.Add( "vivizord" );		
						}
					}

					if(childNode.Attributes["randomBoss"]!=null)
					{
						battleDetails.hasRandomBosses = true;
						// The parsed count is kept even outside the range 1 to 6, which is only
						// logged; for example, randomBoss="2" adds two randomBoss entries.
						battleDetails.numRandomBosses = int.Parse( childNode.Attributes["randomBoss"].Value );
						if(battleDetails.numRandomBosses < 1 || battleDetails.numRandomBosses > 6) 
						{
							Debug.LogError("Invalid enemies:bosses entry :" + childNode.Attributes["randomBoss"].Value);
						}
						for(int i = 0; i < battleDetails.numRandomBosses; i++)
						{
							battleDetails.bosses.Add( "randomBoss" );		
						}
					}

					// Named enemy and boss children are appended after the generated entries, and
					// children with other names are ignored.
					foreach (XmlNode childChildNode in childNode)
					{
						if ( childChildNode.Name == "enemy" )
						{
							battleDetails.enemies.Add( childChildNode.Attributes["name"].Value );
						}

						else if ( childChildNode.Name == "boss" )
						{
							battleDetails.bosses.Add( childChildNode.Attributes["name"].Value );
						}
					}
				}
			}
        }
    }
}






/// <summary>
/// Settings for one battle round; when the XML omits a node, the defaults remain, such as 10 target
/// moves and an empty environment name.
/// </summary>
public class ChallengeBattleDetails
{
    public bool hasRandomRangers;
    public bool hasRandomMegazord;
    public bool hasRandomBosses;
    public int numRandomBosses;
    public int roundNumber;
    public int targetNumMoves;
    public string envPrefabName;
    public List<string> rangers;
    public List<string> enemies;
    public List<string> bosses;

    public ChallengeBattleDetails()
    {
        hasRandomRangers = false;
        hasRandomMegazord = false;
        hasRandomBosses = false;
        numRandomBosses = 0;
        // The parser overwrites this with the battle's position among its challenge's battles.
        roundNumber = 1;
        targetNumMoves = 10;
        envPrefabName = string.Empty;
        rangers = new List<string>();
        enemies = new List<string>();
        bosses = new List<string>();
    }
}

/// <summary>
/// A challenge is IAP-locked by default, with its battles held in round order.
/// </summary>
public class ChallengeDetails
{
    public bool isLockedBehindIAP;
    public string uniqueTitleStringID;
    public List<ChallengeBattleDetails> battles;

    public ChallengeDetails()
    {
        isLockedBehindIAP = true;
        uniqueTitleStringID = "TODO unique title string ID for challenge";
        battles = new List<ChallengeBattleDetails>();
    }
}

/// <summary>
/// Holds the two challenge lists that ArenaData fills, both empty until parsing.
/// </summary>
public class ArenaDetails
{
    public List<ChallengeDetails> RangerChallenges;
    public List<ChallengeDetails> MegazordChallenges;

    public ArenaDetails()
    {
        RangerChallenges = new List<ChallengeDetails>();
        MegazordChallenges = new List<ChallengeDetails>();
    }
}






public class TrainingDetails
{
    /// <summary>
    /// The lists are initialised inline, so a new instance starts with empty lists rather than null
    /// ones.
    /// </summary>
    public  List<string> rangers = new List<string>();
    public List<string> enemies = new List<string>();
    public List<string> bosses = new List<string>();
}



// Encapsulates what ranger is attached to which button so they can be restored when the
// user returns
public class ChallengeChosenRangers
{
    public List<string> rangers = new List<string>();
}
