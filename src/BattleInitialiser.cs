/*
 * Builds a battle when the scene loads. Awake takes rangers, standard enemies, bosses and a target
 * duration from one of three sources: an arena challenge, arena training, or the current story
 * chapter and scene in GameData. It fills any random placeholder slots, loads the environment and
 * its lights, starts the music, and spawns every character at a fixed layout slot with health from
 * GlobalVariables. Slots come from lookup tables keyed by ranger count and by boss and enemy
 * counts, and in the enemy table the standard enemies come first and the bosses last. The first
 * Update then calls BattleScene.StartGame, only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using st;

/// <summary>
/// The scene must contain GameObjects named Holder_Rangers and Holder_Enemies, because each spawn
/// finds its parent by name and uses the result without a null check. Music plays through the
/// AudioSource on the main camera object.
/// </summary>
public class BattleInitialiser : MonoBehaviour {

	/// <summary>
	/// Cached in Awake. Only the story branch reads it, to find the current chapter and scene.
	/// </summary>
	private GameData _data;

    /// <summary>
    /// Full pool of boss names for random boss slots. Awake copies it before use, because
    /// ReplaceRandomCharacters removes entries from the list it is given and would otherwise drain
    /// this field.
    /// </summary>
    private List<string> _allPossibleBosses = new List<string>() { "iceage", "stingrage", "scrapper", "duplicon", "fury", "sledge" };
    /// <summary>
    /// Static, so every instance shares it and it outlives the scene. Each challenge with random
    /// bosses adds the bosses it ended up with, skipping names already present, and nothing in this
    /// class removes entries, so it only grows.
    /// </summary>
    private static List<string> _lastUsedBosses = new List<string>();

    /// <summary>
    /// Guards Update so that StartGame is called on the first frame only.
    /// </summary>
    private bool started = false;

    /// <summary>
    /// Does all set-up before the first frame. Each branch fills the three lists and
    /// targetDuration, then the shared tail shuffles the rangers, derives health from the counts
    /// and spawns everyone. The list lengths must match the layout tables: 1 to 5 rangers, and an
    /// enemy and boss mix that GetEnemyPositions supports. Otherwise a null array is indexed.
    /// </summary>
    void Awake ()
	{
		_data 	= GameData.Instance;
		// Camera battle settings are applied before anything is spawned or lit.
		CameraController.Instance.SetBattleSettings();

        // Every branch below fills these in for its kind of battle.
        List<string> rangerList		= null;
        List<string> enemyList		= null;
        List<string> bossList		= null;
        int targetDuration = 45;

        if (ArenaManager.Instance.IsArenaChallengeBattle())
        {
            // The challenge lists are copied, so the replacements and the shuffle below change
            // only these copies and never the stored challenge details.
            ChallengeBattleDetails details = ArenaManager.Instance.GetCurrentBattleDetails();
            rangerList  = new List<string>(details.rangers);
            enemyList   = new List<string>(details.enemies);
            bossList    = new List<string>(details.bosses);
            // targetNumMoves becomes the duration that InitHealthValuesForBattle uses to size
            // everyone's health.
            targetDuration = details.targetNumMoves;

            // Only the challenge and story branches load an environment; the training branch loads
            // none here.
            InitEnvironment(details.envPrefabName);

            // Bool to know if we have any random placeholders so we don't bother executing the following otherwise...
            if (details.hasRandomRangers || details.hasRandomMegazord || details.hasRandomBosses) 
            {
                // Create replacement lists for rangers and bosses that are then shuffled as we access them one by one incase there's a random in there!
                var replacementRangerList = new List<string>() { "red", "green", "blue", "black", "pink" };
                // The megazord pool is not shrunk by the ownership check below, so all three
                // megazords stay available either way.
                var replacementMegazord = new List<string>() { "megazord_ST", "megazord_SR", "megazord_PR" };
                var replacementBossList = new List<string>();
                foreach( var possibleBoss in _allPossibleBosses)
                {
                    replacementBossList.Add(possibleBoss);
                }

                // If we don't own Voltron, remove all these old characters and only add back the original FPR characters to choose from so those are randomised instead!
	            if ( !Utopia.InAppPurchaseFactory.Instance.IsSKUOwned( "UnlockAllChaptes" ) )
	            {
	                replacementRangerList.Clear();
	                replacementBossList.Clear();
	                replacementRangerList = new List<string>() { "red", "green", "pink" };
	                replacementBossList = new List<string>() { "fury" };
	            }

	            // This pass and the megazord pass below both match any entry containing "random".
	            // This one runs first and fills such slots from the ranger pool while names
	            // remain, so the megazord pass only reaches slots that still hold a placeholder.
	            if( details.hasRandomRangers)
                {
                    ReplaceRandomCharacters(ref rangerList, replacementRangerList,"Not Enough rangers to fill all random spots in challenge!");
                }

	            if (details.hasRandomMegazord)
	            {
	                ReplaceRandomCharacters(ref rangerList, replacementMegazord, "Not Enough megazords to fill all random spots in challenge!");
	            }

                // We only add one megazord, so there's the possibility that there arne't enough rangers left to pull from, make sure we have as many rangers as possible
	            if ( details.rangers.Count < 5 )
	            {
	                var chosenRangers = ArenaManager.Instance.GetChallengeChosenRangers();
	                if ( chosenRangers != null )
	                {
	                    // The shuffle goes through a ref to the set's own field, so the order
	                    // stored on that object changes as well.
	                    Utils.Shuffle(ref chosenRangers.rangers);
	                    for ( var i = 0; i < chosenRangers.rangers.Count; i++ )
	                    {
	                        rangerList[ i ] = chosenRangers.rangers[ i ];
	                    }
	                }
	            }

                // Example: bossList ["random", "fury"] with the full pool. fury is removed,
                // leaving five names; after the shuffle the placeholder takes the first one, say
                // "sledge", and both names go into _lastUsedBosses if they are missing.
                if(details.hasRandomBosses)
                {
                    ReplaceRandomCharacters(ref bossList, replacementBossList, "Not Enough bosses to fill all random spots in challenge!");
                    foreach( var replacedBoss in bossList)
                    {
                        // Contains keeps the shared list free of duplicates across battles.
                        if (!_lastUsedBosses.Contains(replacedBoss))
                            _lastUsedBosses.Add(replacedBoss);
                    }
                }
            }

            // This is called before the common ranger shuffle, so PlayArenaMusic sees rangerList
            // in challenge order after the replacements.
            PlayArenaMusic(rangerList);
        }
        else if (ArenaManager.Instance.IsArenaTrainingBattle())
        {
            // Training has no stored move target, so the duration is computed from the opponent
            // counts.
            TrainingDetails details=  ArenaManager.Instance.GetTrainingDetails();

            rangerList		= new List<string>(details.rangers);
            enemyList		= new List<string>(details.enemies);
            bossList		= new List<string>(details.bosses);
            // Each enemy adds 1.8 and each boss 3.2, with a floor of 6, then the value is
            // truncated. Example: 3 enemies and 1 boss give 5.4 + 3.2 = 8.6, so 8. Two enemies
            // alone give 3.6, raised to 6.
            float tmp = enemyList.Count * 1.8f;
            tmp += bossList.Count * 3.2f;
            tmp = Mathf.Max(tmp, 6.0f);
            targetDuration = (int)tmp;

            PlayArenaMusic(rangerList);
        }
        else
        {
            // The current scene entry of the current chapter is cast to BattleDetails. Its lists
            // are used as they are, not copied as in the arena branches.
            BattleDetails details = _data._appDetails.chapters[ _data._currentChapter ].scenes[ _data._currentScene ] as BattleDetails;

            rangerList   = details.rangers;
            enemyList    = details.enemies;
            bossList     = details.bosses;
            targetDuration = details.targetNumMoves;
            
            InitEnvironment( details.envPrefabName );

	        // Story battles name their own looping track; arena battles get a random one from
	        // PlayArenaMusic.
	        AudioSource audioSource = CameraInstance_Main.Instance.gameObject.GetComponent<AudioSource>() as AudioSource;
			string musicLoop = "Audio/Music/" + details.musicLoop;
	        Utils.PlayLoopingSound( musicLoop, audioSource );
        }
        
        // Shuffle so rangers aren't in the same order every time
        Utils.Shuffle( ref rangerList );

        // Level range and health are derived from the final, shuffled list. Every character of one
        // kind then gets the same value: hp_ranger, hp_enemy or hp_boss.
        GlobalVariables.InitLevelRangeForBattle( rangerList );
        GlobalVariables.InitHealthValuesForBattle( targetDuration, rangerList.Count, enemyList.Count, bossList.Count );
        Debug.Log( "rangerHealth=" + GlobalVariables.hp_ranger + "   enemyHP=" + GlobalVariables.hp_enemy + "      bossHP=" + GlobalVariables.hp_boss);

        // Rangers take the left side (negative x) in table order. Each slot's x and y are scaled
        // by 0.8, which pulls the line toward the centre, and z is left alone. Example: the
        // single-ranger slot (-3.5, 0, 0) becomes (-2.8, 0, 0).
        Vector3[] rangerPositions = GetRangerPositions( rangerList.Count );
        for ( int i = 0; i < rangerList.Count; ++i )
        {
            rangerPositions[ i ].x *= .8f;
            rangerPositions[ i ].y *= .8f;
	        SpawnRanger( rangerPositions[ i ], rangerList[ i ], GlobalVariables.hp_ranger );
        }

        // One array holds both groups: indices 0 to enemyCount-1 are standard enemies and the rest
        // are bosses. The boss loop therefore starts at enemyList.Count and subtracts it to index
        // bossList. Example: 2 enemies and 1 boss give 3 slots; slot 2, (5, 0, 0), is scaled to
        // (4, 0, 0) and gets bossList[0].
        Vector3[] enemyPositions = GetEnemyPositions( enemyList.Count, bossList.Count );

        for ( int i = 0; i < enemyList.Count; ++i )
        {
            enemyPositions[ i ].x *= .8f;
            enemyPositions[ i ].y *= .8f;
	        SpawnEnemy( enemyPositions[ i ], enemyList[ i ], GlobalVariables.hp_enemy );
        }

        // Boss slots get the same 0.8 scaling as enemy slots before SpawnBoss adds any per-boss
        // shift.
        for ( int i = enemyList.Count; i < enemyList.Count + bossList.Count; ++i )
        {
            enemyPositions[ i ].x *= .8f;
            enemyPositions[ i ].y *= .8f;
            SpawnBoss( enemyPositions[ i ], bossList[ i - enemyList.Count ], GlobalVariables.hp_boss );
        }
    }

    /// <summary>
    /// Picks one looping track at random by shuffling a candidate list and taking its first entry.
    /// The list holds six general tracks, or two megazord tracks when the first ranger's name
    /// contains "egazord". Only index 0 is checked, and an empty list throws there.
    /// </summary>
    private void PlayArenaMusic(List<string> rangers )
    {
        List<string> musicFiles = new List<string>();
        musicFiles.Add( "PR_goGoMegaForceMix" );
        musicFiles.Add( "PR_Trans2101Rock MIX" );
        musicFiles.Add( "PR_untamedWar01" );
        musicFiles.Add( "PR_untamedWar02" );
        musicFiles.Add( "PR_winFight01" );
        musicFiles.Add( "PR_winFight02" );

        // If we're fighting as a megazord, instead full of the battle music where they melt the zords together!
        if (rangers[0].Contains("egazord"))
        {
            musicFiles.Clear();
            musicFiles.Add( "PR_dinoBattleFight" );
            musicFiles.Add( "PR_MegaZordFight" );
        }

        // After the shuffle, index 0 is a random pick from whichever list survived.
        Utils.Shuffle( ref musicFiles );

        // Plays through the same AudioSource on the main camera object that the story branch uses.
        AudioSource audioSource = CameraInstance_Main.Instance.gameObject.GetComponent<AudioSource>() as AudioSource;
        string musicLoop = "Audio/Music/" + musicFiles[ 0 ];
        Utils.PlayLoopingSound( musicLoop, audioSource );

    }

    /// <summary>
    /// Fills every entry containing "random" in targetList with distinct names from possibleList,
    /// and uses up possibleList as it goes. Names already in targetList are removed from the pool
    /// first, so none can appear twice. Example: ["red", "random", "random"] with the five-ranger
    /// pool removes red, shuffles the other four, and fills both slots from the front, leaving two
    /// names in the pool.
    /// </summary>
    private void ReplaceRandomCharacters(ref List<string> targetList, List<string> possibleList, string errorMsg)
    {
        // Remove all the ones we're using from the possibile list
        foreach(var entry in targetList)
        {
            // List.Remove drops only the first match and does nothing for names not in the pool,
            // such as the placeholders themselves.
            possibleList.Remove(entry);
        }

        // We shuffle and then take sequentially to guarantee no repeats!
        Utils.Shuffle(ref possibleList);
        for(var i=0;i<targetList.Count;i++)
        {
            if (targetList[i].Contains("random"))
            {
                // If there's none left..well that shouldn't happen but just making sure it doesn't crash out
	            if ( possibleList.Count <= 0 )
	            {
	                Debug.LogError( errorMsg );
	                continue;
	            }

                // Other wise set the entry to the item at the front of the list(which we already shuffled), and remove that entry from the list
                targetList[i] = possibleList[0];
                // Removing the used head stops the next slot from getting the same name.
                possibleList.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Does nothing outside BattleScene and ArenaChallengeScene, so no environment, lights or
    /// lightning appear elsewhere. Otherwise it loads the named environment prefab, then a shared
    /// CharacterLights prefab, and sets one intensity for its three child lights based on the
    /// environment: 0.7 for caves, the night park, subway and warehouse, 0.8 for the forests, and 1
    /// for the rest.
    /// </summary>
    private void InitEnvironment( string envPrefabName )
    {
        if ( SceneManager.GetActiveScene().name != "BattleScene" && SceneManager.GetActiveScene().name != "ArenaChallengeScene" )
            return;

        // The environment prefab name must exist under this resource path for Utils.Instantiate to
        // create it.
        Utils.Instantiate( "Prefabs/FinalEnvironments/AndroidVersions/" + envPrefabName );

        GameObject lights = Utils.Instantiate( "Prefabs/FinalEnvironments/CharacterLights" );
        // The lights prefab must have children with these exact names; Find returns null for a
        // missing child, and GetComponent on it then throws.
        Light rangerLight = lights.transform.Find( "RangerLight" ).GetComponent<Light>();
        Light enemyLight = lights.transform.Find( "EnemyLight" ).GetComponent<Light>();
        Light cloneLight = lights.transform.Find( "CloneLight" ).GetComponent<Light>();
        // The three lights always get the same value. An unlisted name logs an error and leaves
        // the intensities as the prefab set them.
        switch ( envPrefabName )
        {
            case "PR_env_Cave":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 0.7f;
                    break;
                }
            case "PR_env_Cave_Brown":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 0.7f;
                    break;
                }
            case "PR_env_City_Rangers_Jeep":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_City_Rangers_Rubble":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_City_Rangers_Rubble_Snow":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_Forest_Dark":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 0.8f;
                    break;
                }
            case "PR_env_Forest_Fog":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 0.8f;
                    break;
                }
            case "PR_env_MegazordCity_1":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_MegazordCity_2":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_MegazordCity_3":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_MegazordCity_4":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_MegazordCity_5":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;

                    // MegazordCity_5 and Park_Night are the only environments that also add the
                    // camera-attached lightning effect.
                    SpawnLightningEffect();
                    break;
                }
            case "PR_env_MegazordCity_6":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_Park":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_Park_Night":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 0.7f;

                    SpawnLightningEffect();
                    break;
                }
            case "PR_env_Plaza":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 1f;
                    break;
                }
            case "PR_env_Subway":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 0.7f;
                    break;
                }
            case "PR_env_Warehouse":
                {
                    rangerLight.intensity = enemyLight.intensity = cloneLight.intensity = 0.7f;
                    break;
                }
            default:
                Debug.LogError( "No lighting entry for prefab in BattleInitialiser::InitEnvironment() : " + envPrefabName );

                break;
        }
    }

    /// <summary>
    /// Parents the lightning prefab to the main camera and copies its position and rotation, so the
    /// effect moves with the camera. The final Rotate tips it 15 degrees about its own x axis,
    /// since Transform.Rotate defaults to local space.
    /// </summary>
    private void SpawnLightningEffect()
    {
        GameObject lightning = Utils.Instantiate( "Prefabs/FinalEnvironments/LightningEffect" );
        lightning.transform.parent = CameraInstance_Main.Instance.transform;
        lightning.transform.position = CameraInstance_Main.Instance.transform.position;
        lightning.transform.rotation = CameraInstance_Main.Instance.transform.rotation;
        lightning.transform.Rotate( new Vector3( 15f, 0f, 0f ) );
    }

    // Drop a ranger into the scene
    private void SpawnRanger( Vector3 position, string rangerName, float hp )
    {
        Color color = Color.white;
        Color color2 = Color.white;

        // Set up the colors of the gl render bar to match
        switch ( rangerName )
        {
            case "red":
                color = new Color( 0.92f, 0.1f, 0.11f, 1f );
                color2 = new Color( 0.98f, 0.73f, 0.73f, 1f );
                break;
            case "black":
                color = Color.black;
                color2 = new Color( 0.08f, 0.23f, 0.37f, 1f );
                break;
            case "green":
                color = new Color( 0.33f, 0.83f, 0.72f, 1f );
                color2 = new Color( 0.68f, 0.97f, 0.87f, 1f );
                break;
            case "blue":
                color = new Color( 0.0f, 0.59f, 0.84f, 1f );
                color2 = new Color( 0.68f, 0.87f, 0.97f, 1f );
                break;
            case "pink":
                color = new Color( 0.95f, 0.45f, 0.69f, 1f );
                color2 = new Color( 0.98f, 0.73f, 0.84f, 1f );
                break;
        }

        // The ranger string is used directly as the prefab name in the rangers folder, so megazord
        // entries need prefabs there too.
        GameObject newGameObject = Utils.Instantiate( "Prefabs/BattlePrefabs/Characters/rangers/" + rangerName );
        newGameObject.transform.position = position;
        newGameObject.transform.rotation = Quaternion.AngleAxis( 90f, Vector3.up );
        // Renamed to the bare list entry, so the object's name matches the ranger string exactly.
        newGameObject.name = rangerName;

        TouchBasic tb = newGameObject.GetComponent<TouchBasic>();
        // The prefab must carry TouchBasic and BattleCharacter, because both are used without a
        // null check.
        tb.SetAssociatedCamera( CameraInstance_Main.Instance.GetCamera() );

        newGameObject.transform.parent =  GameObject.Find( "Holder_Rangers" ).transform;

        BattleCharacter battleCharacter = newGameObject.GetComponent<BattleCharacter>();
        battleCharacter.SetStartingHealth( hp );

        battleCharacter.SetColor( color, color2 );

        // color and color2 are reused here after SetColor has already taken their values, so
        // overwriting them only affects the megazord call.
        bool isMegazord = false;
        Color color3 = Color.white;

        // Set up the colors of the gl render bar to match
        switch ( rangerName )
        {
            case "megazord_ST":
                isMegazord = true;
                color = new Color( 0.92f, 0.1f, 0.11f, 1f );
                color2 = new Color( 0.0f, 0.59f, 0.84f, 1f );
                color3 = new Color( 0.95f, 0.45f, 0.69f, 1f );
                break;
            case "megazord_SR":
                isMegazord = true;
                color = new Color( 0.92f, 0.1f, 0.11f, 1f );
                color2 = new Color( 0.0f, 0.59f, 0.84f, 1f );
                color3 = new Color( 0.33f, 0.83f, 0.72f, 1f );
                break;
            case "megazord_PR":
                isMegazord = true;
                color = new Color( 0.92f, 0.1f, 0.11f, 1f );
                color2 = Color.black;
                color3 = new Color( 0.33f, 0.83f, 0.72f, 1f );
                break;
        }

        if (isMegazord)
        {
            // Megazord prefabs must also carry BattleCharacter_Megazord.
            BattleCharacter_Megazord battleCharacterMegazord = newGameObject.GetComponent<BattleCharacter_Megazord>();
            battleCharacterMegazord.SetMegazordColors(color, color2, color3);
        }
    }

    /// <summary>
    /// Same steps as for a ranger but without colours. The enemy faces -x toward the rangers and is
    /// parented under Holder_Enemies.
    /// </summary>
    private void SpawnEnemy( Vector3 position, string enemyName, float hp )
    {
        GameObject newGameObject = null;

        // All the playback enemies are stored in a different subdirectory use the clone prefab for the character name if we're trying to spawn a clone of another ranger.
        if ( enemyName.Contains("clone_" ) )
        {
            // Example: "clone_red" loads Characters/clones/clone_red, while a plain name loads
            // directly from Characters.
            newGameObject = Utils.Instantiate( "Prefabs/BattlePrefabs/Characters/clones/" + enemyName );
        }
        else
        {
            newGameObject = Utils.Instantiate( "Prefabs/BattlePrefabs/Characters/" + enemyName );            
        }

        // Move to spawn location, rotate correctly and remove that damn  instance from the end of the objects
        newGameObject.transform.position = position;
        newGameObject.transform.rotation = Quaternion.AngleAxis( -90, Vector3.up );
        newGameObject.name = enemyName;
        newGameObject.transform.parent = GameObject.Find( "Holder_Enemies" ).transform;

        // Get ahold of the battle character component so we can inflict damage and the like
        BattleCharacter battleCharacter = newGameObject.GetComponent<BattleCharacter>();
        battleCharacter.SetStartingHealth( hp );
    }

    // Drop a boss into the scene
    private void SpawnBoss( Vector3 position, string bossName, float hp )
    {
        string prefabName = "fury";
        Color color = Color.white;
        Color color2 = Color.white;

        // Set up the colors of the gl render bar to match
        switch ( bossName )
        {
            case "fury":
                prefabName = "fury";
                color = Color.yellow;
                color2 = Color.yellow;
                break;
            case "iceage":
                prefabName = "iceage";
                color = Color.blue;
                color2 = Color.blue;
                break;
            case "scrapper":
                prefabName = "scrapper";
                color = Color.red;
                color2 = Color.red;
                break;
            case "stingrage":
                prefabName = "stingrage";
                color = Color.green;
                color2 = Color.green;
                break;
            case "duplicon":
                prefabName = "duplicon";
                color = Color.grey;
                color2 = Color.grey;
                break;
            case "sledge":
                prefabName = "sledge";
                color = Color.green;
                color2 = Color.green;
                break;
        }

        GameObject newGameObject = Utils.Instantiate( "Prefabs/BattlePrefabs/Characters/" + prefabName );

        // Move to spawn location, rotate correctly and remove that damn  instance from the end of the objects
        newGameObject.transform.position = position;
        if ( bossName == "stingrage" ) // Whole boss needs moving across so it's not ontop of the text!
        {
            // The 0.5 shift is added after Awake's 0.8 scaling, so it stays unscaled. Example: the
            // lone boss slot (5, 0, 0) becomes (4, 0, 0), then (4.5, 0, 0).
            newGameObject.transform.position = position + new Vector3( .5f, 0, 0 );
        }

        newGameObject.transform.rotation = Quaternion.AngleAxis( -90, Vector3.up );
        newGameObject.name = bossName;
        newGameObject.transform.parent = GameObject.Find( "Holder_Enemies" ).transform;

        // Get ahold of the battle character component so we can inflict damage and the like
        BattleCharacter battleCharacter = newGameObject.GetComponent<BattleCharacter>();
        battleCharacter.SetStartingHealth( hp );
        // Both bar colours are the same for every boss.
        battleCharacter.SetColor( color, color2 );
    }

    /// <summary>
    /// StartGame runs on the first frame, after Awake has built the whole battle. The flag limits
    /// it to one call, while the component keeps receiving Update afterwards.
    /// </summary>
    void Update()
    {
        if (!started)
        {
            BattleScene.Instance.StartGame();    
        }    
        started = true;
    }

    /// <summary>
    /// Fixed slot tables for 1 to 5 rangers, all at negative x, spread along z and, from four
    /// rangers up, staggered in x. Any other count logs and returns null, so callers must keep the
    /// count between 1 and 5.
    /// </summary>
    public Vector3[] GetRangerPositions( int numRangers )
    {
        Vector3 offset = new Vector3( 0, 0, 0 );
        switch ( numRangers )
        {
            case 1:
                return new Vector3[]
                {
                    new Vector3( -3.5f, 0, 0 ) + offset
                };

            case 2:
                return new Vector3[]
                {
                    new Vector3( -3.4f, 0, 1.2f ) + offset,  //OFFSETS DOWN
                    new Vector3( -3.7f, 0, -1.2f ) + offset  //OFFSETS UP
                };

            case 3:
                return new Vector3[]
                {
                    new Vector3( -3.5f, 0, 2.35f ) + offset,
                    new Vector3( -3.9f, 0, -0 ) + offset,
                    new Vector3( -3.5f, 0, -2.35f ) + offset
                };

            case 4:
                return new Vector3[]
                {
                    new Vector3( -3.6f, 0, 3.5f ) + offset, //OFFSETS DOWN
                    new Vector3( -4.2f, 0, 1.25f ) + offset,
                    new Vector3( -3.6f, 0, -1.28f ) + offset,
                    new Vector3( -4.2f, 0, -3.5f ) + offset //OFFSETS UP
                };

            case 5:
                return new Vector3[]
                {
                    new Vector3( -3.15f, 0, 3.4f ) + offset, //OFFSETS DOWN
                    new Vector3( -5.5f, 0, 2f ) + offset,
                    new Vector3( -4.2f, 0, 0f ) + offset,
                    new Vector3( -5.5f, 0, -2f ) + offset,
                    new Vector3( -3.15f, 0, -3.4f ) + offset //OFFSETS UP
                };

            default:  // Uh Oh
                Debug.Log( "INVALID AMOUNT OF RANGERS! passed to get GetRangerPositions() : " + numRangers );
                return null;
        }
    }


    /// <summary>
    /// Picks a table by boss count, then by standard enemy count, and returns one slot per
    /// character, enemies first and bosses last. Supported mixes are: no bosses with 1 to 10
    /// enemies, one or two bosses with 0 to 8, three with 0 to 3, four with 0 to 2, five with 0 or
    /// 1, and six with none. Any other mix logs an error and returns null.
    /// </summary>
    public Vector3[] GetEnemyPositions( int numStandardEnemies, int numBoses )
    {
        Vector3 offset = new Vector3( 0, 0, 0 );
        switch ( numBoses )
        {
            // No Boses at all
            case 0:
                // Example: three enemies and no bosses form a shallow arc, with the middle one set
                // back to x 3.4 and the outer two at z ±2.7.
                switch ( numStandardEnemies )
                {
                    case 1:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 0 ) + offset
                        };
                    case 2:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 1.5f ) + offset, //OFFSETS DOWN
                            new Vector3( 2.75f, 0, -1.5f ) + offset //OFFSETS UP
                        };
                    case 3:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 2.7f ) + offset,
                            new Vector3( 3.4f, 0, 0 ) + offset,
                            new Vector3( 2.75f, 0, -2.7f ) + offset
                        };
                    case 4:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 3.35f ) + offset,
                            new Vector3( 3.35f, 0, 1.1f ) + offset,
                            new Vector3( 2.75f, 0, -1.1f ) + offset,
                            new Vector3( 3.35f, 0, -3.35f ) + offset
                        };
                    case 5:
                        return new Vector3[]
                        {
                            new Vector3( 3.25f, 0, 3.6f ) + offset, //OFFSETS DOWN
                            new Vector3( 4f, 0, 1.75f ) + offset,
                            new Vector3( 2.75f, 0, 0 ) + offset,
                            new Vector3( 4f, 0, -1.75f ) + offset,
                            new Vector3( 3.25f, 0, -3.6f ) + offset //OFFSETS UP
                        };
                    case 6:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 5f ) + offset,
                            new Vector3( 3.85f, 0, 3f ) + offset,
                            new Vector3( 2.75f, 0, 1f ) + offset,
                            new Vector3( 3.85f, 0, -1f ) + offset,
                            new Vector3( 2.75f, 0, -3f ) + offset,
                            new Vector3( 3.85f, 0, -5f ) + offset
                        };
                    case 7:
                        return new Vector3[]
                        {
                            new Vector3( 4.1f, 0, 5.4f ) + offset, //OFFSETS DOWN
                            new Vector3( 4.55f, 0, 3.7f ) + offset,
                            new Vector3( 2.75f, 0, 1.85f ) + offset,
                            new Vector3( 3.15f, 0, 0 ) + offset,
                            new Vector3( 2.75f, 0, -1.85f ) + offset,
                            new Vector3( 4.55f, 0, -3.7f ) + offset,
                            new Vector3( 4.1f, 0, -5.4f ) + offset //OFFSETS UP
                        };
                    case 8:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 5.25f ) + offset,
                            new Vector3( 3.7f, 0, 3.75f ) + offset,
                            new Vector3( 5.1f, 0, 2.25f ) + offset,
                            new Vector3( 2.75f, 0, 0.75f ) + offset,
                            new Vector3( 3.7f, 0, -0.75f ) + offset,
                            new Vector3( 5.1f, 0, -2.25f ) + offset,
                            new Vector3( 2.75f, 0, -3.75f ) + offset,
                            new Vector3( 3.7f, 0, -5.25f ) + offset
                        };
                    case 9:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 5.25f ) + offset,
                            new Vector3( 3.7f, 0, 3.75f ) + offset,
                            new Vector3( 5.1f, 0, 2.25f ) + offset,
                            new Vector3( 2.75f, 0, 0.75f ) + offset,
                            new Vector3( 6.1f, 0, 0 ) + offset, // Extra Guy
                            new Vector3( 3.7f, 0, -0.75f ) + offset,
                            new Vector3( 5.1f, 0, -2.25f ) + offset,
                            new Vector3( 2.75f, 0, -3.75f ) + offset,
                            new Vector3( 3.7f, 0, -5.25f ) + offset
                        };
                    case 10:
                        return new Vector3[]
                        {
                            new Vector3( 4f, 0, 5.25f ) + offset, //OFFSETS DOWN
                            new Vector3( 2.75f, 0, 3.6f ) + offset,
                            new Vector3( 5.65f, 0, 3.6f ) + offset,
                            new Vector3( 4.25f, 0, 1.8f ) + offset,
                            new Vector3( 2.8f, 0, 0 ) + offset,
                            new Vector3( 5.75f, 0, 0 ) + offset,
                            new Vector3( 4.25f, 0, -1.8f ) + offset,
                            new Vector3( 2.75f, 0, -3.6f ) + offset,
                            new Vector3( 5.65f, 0, -3.6f ) + offset,
                            new Vector3( 4f, 0, -5.25f ) + offset //OFFSETS UP
                        };
                    default:
                        Debug.LogError( "INVALID ENEMY CONFIGURATION passed to get GetEnemyPositions() : NumEnemies=" + numStandardEnemies + " NumBosses=" + numBoses );
                        return null;
                }

            // One Boss
            case 1:

                // In the one-boss tables the boss slot is last, at the largest x and on the centre
                // line, except with one enemy, where enemy and boss are split to z 1 and -1.
                switch ( numStandardEnemies )
                {
                    case 0:
                        return new Vector3[]
                        {
                            new Vector3( 5, 0, 0 ) + offset
                        };
                    case 1:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 1f ) + offset,
                            new Vector3( 5f, 0, -1f ) + offset
                        };
                    case 2:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 2.3f ) + offset, //OFFSETS DOWN
                            new Vector3( 2.75f, 0, -2.3f ) + offset, //OFFSETS UP
                            new Vector3( 5f, 0, 0 ) + offset
                        };
                    case 3:
                        return new Vector3[]
                        {
                            new Vector3( 3.7f, 0, 3f ) + offset,
                            new Vector3( 2.75f, 0, 0 ) + offset,
                            new Vector3( 3.7f, 0, -3 ) + offset,
                            new Vector3( 5.55f, 0, 0 ) + offset
                        };
                    case 4:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 3.4f ) + offset, //OFFSETS DOWN
                            new Vector3( 3.65f, 0, 1.2f ) + offset,
                            new Vector3( 2.75f, 0, -1.2f ) + offset,
                            new Vector3( 3.65f, 0, -3.4f ) + offset,
                            new Vector3( 5.4f, 0, 0 ) + offset
                        };
                    case 5:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 3.6f ) + offset, //OFFSETS DOWN
                            new Vector3( 3.85f, 0, 1.75f ) + offset,
                            new Vector3( 2.75f, 0, -0f ) + offset,
                            new Vector3( 3.85f, 0, -1.75f ) + offset,
                            new Vector3( 2.75f, 0, -3.6f ) + offset, //OFFSETS UP
                            new Vector3( 5.65f, 0, 0 ) + offset
                        };
                    case 6:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 3.9f ) + offset, //OFFSETS DOWN
                            new Vector3( 3.85f, 0, 2.75f ) + offset,
                            new Vector3( 2.75f, 0, 0.95f ) + offset,
                            new Vector3( 3.85f, 0, -0.95f ) + offset,
                            new Vector3( 2.75f, 0, -2.75f ) + offset,
                            new Vector3( 3.85f, 0, -3.9f ) + offset, //OFFSETS UP
                            new Vector3( 5.65f, 0, 0 ) + offset
                        };
                    case 7:
                        return new Vector3[]
                        {
                            new Vector3( 3.85f, 0, 5.45f ) + offset, //OFFSETS DOWN
                            new Vector3( 2.75f, 0, 3.7f ) + offset,
                            new Vector3( 4.4f, 0, 1.8f ) + offset,
                            new Vector3( 3.15f, 0, 0 ) + offset,
                            new Vector3( 4.4f, 0, -1.8f ) + offset,
                            new Vector3( 2.75f, 0, -3.75f ) + offset,
                            new Vector3( 3.85f, 0, -5.45f ) + offset, //OFFSETS UP
                            new Vector3( 5.65f, 0, 0 ) + offset
                        };
                    case 8:
                        return new Vector3[]
                        {
                            new Vector3( 4.75f, 0, 5.8f ) + offset, //OFFSETS DOWN
                            new Vector3( 3.1f, 0, 4.5f ) + offset,
                            new Vector3( 4.2f, 0, 2.75f ) + offset,
                            new Vector3( 2.75f, 0, 1.55f ) + offset,
                            new Vector3( 2.75f, 0, -1.55f ) + offset,
                            new Vector3( 4.2f, 0, -2.75f ) + offset,
                            new Vector3( 3.1f, 0, -4.5f ) + offset,
                            new Vector3( 4.75f, 0, -5.8f ) + offset, //OFFSETS UP
                            new Vector3( 5.75f, 0, 0 ) + offset // Boss
                        };
                    default:
                        Debug.LogError( "INVALID ENEMY CONFIGURATION passed to get GetEnemyPositions() : NumEnemies=" + numStandardEnemies + " NumBosses=" + numBoses );
                        return null;
                }
            
            // Two Boses
            case 2:
                // Two bosses take the last two slots, mirrored at z ±1.6 from one enemy up, or at
                // ±2 when there are no enemies.
                switch ( numStandardEnemies )
                {
                    case 0:
                        return new Vector3[]
                        {
                            new Vector3( 5f, 0, 2f ) + offset,
                            new Vector3( 5f, 0, -2f ) + offset
                        };
                    case 1:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 0 ) + offset,
                            new Vector3( 5.55f, 0, 1.6f ) + offset,
                            new Vector3( 5.55f, 0, -1.6f ) + offset
                        };
                    case 2:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 2.3f ) + offset, //OFFSETS DOWN
                            new Vector3( 2.75f, 0, -2.3f ) + offset, //OFFSETS UP
                            new Vector3( 5f, 0, 1.6f ) + offset,
                            new Vector3( 5f, 0, -1.6f ) + offset
                        };
                    case 3:
                        return new Vector3[]
                        {
                            new Vector3( 3.7f, 0, 3f ) + offset,
                            new Vector3( 2.75f, 0, 0 ) + offset,
                            new Vector3( 3.7f, 0, -3 ) + offset,
                            new Vector3( 5.55f, 0, 1.6f ) + offset,
                            new Vector3( 5.55f, 0, -1.6f ) + offset
                        };
                    case 4:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 3.4f ) + offset, //OFFSETS DOWN
                            new Vector3( 3.65f, 0, 1.2f ) + offset,
                            new Vector3( 2.75f, 0, -1.2f ) + offset,
                            new Vector3( 3.65f, 0, -3.4f ) + offset,
                            new Vector3( 5.4f, 0, 1.6f ) + offset,
                            new Vector3( 5.4f, 0, -1.6f ) + offset
                        };
                    case 5:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 3.6f ) + offset, //OFFSETS DOWN
                            new Vector3( 3.85f, 0, 1.75f ) + offset,
                            new Vector3( 2.75f, 0, -0f ) + offset,
                            new Vector3( 3.85f, 0, -1.75f ) + offset,
                            new Vector3( 2.75f, 0, -3.6f ) + offset, //OFFSETS UP
                            new Vector3( 5.65f, 0, 1.6f ) + offset,
                            new Vector3( 5.65f, 0, -1.6f ) + offset
                        };
                    case 6:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 3.9f ) + offset, //OFFSETS DOWN
                            new Vector3( 3.85f, 0, 2.75f ) + offset,
                            new Vector3( 2.75f, 0, 0.95f ) + offset,
                            new Vector3( 3.85f, 0, -0.95f ) + offset,
                            new Vector3( 2.75f, 0, -2.75f ) + offset,
                            new Vector3( 3.85f, 0, -3.9f ) + offset, //OFFSETS UP
                            new Vector3( 5.65f, 0, 1.6f ) + offset,
                            new Vector3( 5.65f, 0, -1.6f ) + offset
                        };
                    case 7:
                        return new Vector3[]
                        {
                            new Vector3( 3.85f, 0, 5.45f ) + offset, //OFFSETS DOWN
                            new Vector3( 2.75f, 0, 3.7f ) + offset,
                            new Vector3( 4.4f, 0, 1.8f ) + offset,
                            new Vector3( 3.15f, 0, 0 ) + offset,
                            new Vector3( 4.4f, 0, -1.8f ) + offset,
                            new Vector3( 2.75f, 0, -3.75f ) + offset,
                            new Vector3( 3.85f, 0, -5.45f ) + offset, //OFFSETS UP
                            new Vector3( 5.65f, 0, 1.6f ) + offset,
                            new Vector3( 5.65f, 0, -1.6f ) + offset
                        };
                    case 8:
                        return new Vector3[]
                        {
                            new Vector3( 4.75f, 0, 5.8f ) + offset, //OFFSETS DOWN
                            new Vector3( 3.1f, 0, 4.5f ) + offset,
                            new Vector3( 4.2f, 0, 2.75f ) + offset,
                            new Vector3( 2.75f, 0, 1.55f ) + offset,
                            new Vector3( 2.75f, 0, -1.55f ) + offset,
                            new Vector3( 4.2f, 0, -2.75f ) + offset,
                            new Vector3( 3.1f, 0, -4.5f ) + offset,
                            new Vector3( 4.75f, 0, -5.8f ) + offset, //OFFSETS UP
                            new Vector3( 5.75f, 0, 1.6f ) + offset, // Bosses
                            new Vector3( 5.75f, 0, -1.6f ) + offset
                        };
                    default:
                        Debug.LogError( "INVALID ENEMY CONFIGURATION passed to get GetEnemyPositions() : NumEnemies=" + numStandardEnemies + " NumBosses=" + numBoses );
                        return null;
                }
            
            // Three Boses - Normally just 1 villan and 2 bosses; since doonicon and mirsoid (zords become seperate enemies)
            case 3:
                // Slots are assigned purely by index, enemies first and then bossList in its own
                // order, whatever the labels beside them say.
                switch ( numStandardEnemies )
                {
                    case 0:
                        return new Vector3[]
                        {
                            new Vector3( 4f, 0, 2.5f ) + offset,    // Boss 1
                            new Vector3( 3f, 0, 0f ) + offset,      // Villan
                            new Vector3( 4f, 0, -2.5f ) + offset    // Boss 2
                        };
                    case 1:
                        return new Vector3[]
                        {
                            new Vector3( 3.15f, 0, 0f ) + offset,   // Villan
                            new Vector3( 5f, 0, 2.5f ) + offset,    // Boss 1
                            new Vector3( 5f, 0, -2.5f ) + offset,   // Boss 2
                            new Vector3( 7.05f, 0, 0f ) + offset    // Villan 2
                        };
                    case 2:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 1.2f ) + offset, //OFFSETS DOWN
                            new Vector3( 2.75f, 0, -1.2f ) + offset, //OFFSETS UP
                            new Vector3( 5f, 0, 3f ) + offset,      // Boss 1
                            new Vector3( 5f, 0, -3f ) + offset,     // Boss 2
                            new Vector3( 7.05f, 0, 0f ) + offset    // Villan 3
                        };
                    case 3:
                        return new Vector3[]
                        {
                            new Vector3( 3.5f, 0, 2.3f ) + offset,  // Boss 
                            new Vector3( 2.55f, 0, 0f ) + offset,     // Villan
                            new Vector3( 3.5f, 0, -2.3f ) + offset, //OFFSETS UP
                            new Vector3( 6.5f, 0, 3.3f ) + offset,      // Boss 
                            new Vector3( 6.5f, 0, -3.3f ) + offset,     // Boss
                            new Vector3( 5.8f, 0, 0f ) + offset     // Villan Extras
                        };
                    default:
                        Debug.LogError( "INVALID ENEMY CONFIGURATION passed to get GetEnemyPositions() : NumEnemies=" + numStandardEnemies + " NumBosses=" + numBoses );
                        return null;
                }
            
            // Four total	
            case 4:
                switch ( numStandardEnemies )
                {
                    case 0:
                        return new Vector3[]
                        {
                            new Vector3( 3f, 0, 3f ) + offset,
                            new Vector3( 4f, 0, 1f ) + offset,
                            new Vector3( 3f, 0, -1f ) + offset,
                            new Vector3( 4f, 0, -3f ) + offset
                        };
                    case 1:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 0 ) + offset,
                            new Vector3( 4.5f, 0, -4f ) + offset,    // Boss 2
                            new Vector3( 6.1f, 0, -1f ) + offset,     // Villan 3
                            new Vector3( 6.1f, 0, 1.4f ) + offset,   // Boss 1
                            new Vector3( 4.5f, 0, 4f ) + offset      // Boss 3
                        };
                    case 2:
                        return new Vector3[]
                        {
                            new Vector3( 2.65f, 0, 1.3f ) + offset, //OFFSETS DOWN
                            new Vector3( 2.65f, 0, -1.3f ) + offset, //OFFSETS UP
                            new Vector3( 4.5f, 0, -4f ) + offset,   // Boss 2
                            new Vector3( 6.1f, 0, -1.4f ) + offset,   // Boss 3
                            new Vector3( 6.1f, 0, 1.4f ) + offset,  // Boss 1
                            new Vector3( 4.5f, 0, 4f ) + offset     // Boss 4
                        };
                }
                // Four bosses with three or more enemies match no case, leave through this break,
                // and reach the error at the end.
                break;
            // Five total	
            case 5:
                switch ( numStandardEnemies )
                {
                    case 0:
                        return new Vector3[]
                        {
                            new Vector3( 4f, 0, 3.6f ) + new Vector3( 0, 0, 0 ),
                            new Vector3( 6f, 0, 1.75f ) + new Vector3( 0, 0, 0 ),
                            new Vector3( 2.75f, 0, 0f ) + offset,
                            new Vector3( 6f, 0, -1.75f ) + offset,
                            new Vector3( 4f, 0, -3.6f ) + offset
                        };
                    case 1:
                        return new Vector3[]
                        {
                            new Vector3( 2.75f, 0, 0 ),
                            new Vector3( 5.5f, 0, 3.6f ) + offset,    // Boss 2
                            new Vector3( 8f, 0, 2.2f ) + offset,     // Villan 3
                            new Vector3( 6f, 0, 0f ) + offset,   // Boss 1
                            new Vector3( 8f, 0, -2.2f ) + offset,      // Boss 3
                            new Vector3( 5.5f, 0, -3.6f ) + offset, // Boss 4
                        };
                }
                // Likewise, five bosses with two or more enemies fall through to the final error.
                break;
            // Six total	
            case 6:
                // Six bosses return six slots whatever the enemy count, so only six bosses with no
                // standard enemies fit. Any enemies would push boss indices past the array's end
                // in Awake.
                return new Vector3[]
                {
                    new Vector3( 2.75f, 0, 5f ) + offset,
                    new Vector3( 5.85f, 0, 3f ) + offset,    // Boss 2
                    new Vector3( 2.75f, 0, 1f ) + offset,     // Villan 3
                    new Vector3( 5.85f, 0, -1f ) + offset,   // Boss 1
                    new Vector3( 2.75f, 0, -3f ) + offset,      // Boss 3
                    new Vector3( 5.85f, 0, -5f ) + offset, // Boss 4
                };
        }

        // Reached only from the four- and five-boss cases that fell through, or from a boss count
        // with no case, such as a negative one or more than six.
        Debug.LogError( "INVALID ENEMY CONFIGURATION passed to get GetEnemyPositions() : NumEnemies=" + numStandardEnemies + " NumBosses=" + numBoses );
        return null;
    }

}
