/// <summary>
/// Analytics interface class, simplifies Analytics call implementation.
/// Calls all the indiviual analytics classes that we decided to use, passing them the data they need.
/// </summary>

public class PR_Analytics
{
	// Singleton //
	private static PR_Analytics _instance;
	/// <summary>
	/// Created on first read and reused afterwards, so every caller shares the navigation history
	/// held in the fields below.
	/// </summary>
	public static PR_Analytics Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PR_Analytics();
			}
			
			return _instance;
		}
	}

	// If an event that handles where the player did something isn't sending this info, this will always be correct. //
	private string _lastNavLocation = "MainMenu";
	/// <summary>
	/// These two fields form a two-step history, and both start as "MainMenu". Until two
	/// NavigationEvent calls have run, GetLastNavLocation can still return "MainMenu".
	/// </summary>
	private string _currentNavLocation = "MainMenu";


	/// <summary>
	/// Every public event method follows one pattern: it forwards the data to PR_Localytics first,
	/// then builds and sends one or more STAnalyticsEvent records.
	/// </summary>
	public void BookshelfShown()
	{
		// Localytics
		PR_Localytics.Instance.BookshelfShown();
		
		// Flurry
		STAnalyticsEvent.Send( "PowerRangers.BookshelfShown" );
	}

	/// <summary>
	/// Returns the place before the most recent NavigationEvent. For example, after
	/// NavigationEvent("Shop") and then NavigationEvent("Arena"), it returns "Shop".
	/// </summary>
	public string GetLastNavLocation()
	{
		return _lastNavLocation;
	}

	public void NavigationEvent( string place )
	{
		// Current must be shifted into last before it is overwritten; in the other order, both
		// fields would hold the new place.
		_lastNavLocation = _currentNavLocation;
		_currentNavLocation = place;

		// Localytics //
		PR_Localytics.Instance.NavigationEvent( place );

		// Flurry //
		STAnalyticsEvent.Send( "PowerRangers.Navigation." + place );
	}

	public void AdvertNotShownSoCanShowMessageEvent( string advertZone )
	{
		// Localytics //
		PR_Localytics.Instance.AdvertNotShownSoCanShowMessageEvent( advertZone );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.messaging.advert_not_shown" );
		// The key literally contains " : ", so the parameter is reported as "Zone : " and not as
		// "Zone".
		event_flurry.Add( "Zone : ", advertZone );
		event_flurry.Send();
	}

	public void AdvertShownEvent( string advertZone )
	{
		// Localytics //
		PR_Localytics.Instance.AdvertShownEvent( advertZone );
		
		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.AdvertShown" );

		event_flurry.Add( "Zone : ", advertZone );
		event_flurry.Send();
	}

	public void UpsellShownEvent( string actionTaken )
	{
		// Localytics //
		PR_Localytics.Instance.UpsellShownEvent( actionTaken );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.UpsellShown" );
		// Read once and used for both events below, so the two records carry the same upsell path.
		string upSellPath = AppController.Instance.UpsellPathForAnalytics;

		event_flurry.Add( "UpsellShownFrom", upSellPath );
		event_flurry.Add( "ActionTakenOnScreen", actionTaken );
		event_flurry.Send();


		// A second event with the same two parameters under another name, so each call produces
		// two STAnalyticsEvent sends.
		STAnalyticsEvent event_flurry_v2 = new STAnalyticsEvent( "PowerRangers.UpsellShown_PostArenaAddition" );

		event_flurry_v2.Add( "UpsellShownFrom", upSellPath );
		event_flurry_v2.Add( "ActionTakenOnScreen", actionTaken );
		event_flurry_v2.Send();
	}

	public void ParenGateEvent( bool wasPassed, int attemptsTaken, bool wasForIAP )
	{
		// Localytics //
		PR_Localytics.Instance.ParenGateEvent( wasPassed, attemptsTaken, wasForIAP );

		// Flurry //
		string eventName = "PowerRangers.ParentGate";

		// The IAP case is shown by the event name, e.g. "PowerRangers.ParentGate_IAP", and
		// wasForIAP itself is not added as a parameter.
		if ( wasForIAP )
		{
			eventName += "_IAP";
		}

		STAnalyticsEvent event_flurry = new STAnalyticsEvent( eventName );

		event_flurry.Add( "wasPassed", wasPassed );
		event_flurry.Add( "attemptsMade", attemptsTaken );
		event_flurry.Send();
	}

	public void MiniGameFinishedEvent( string minigameName, float score, float difficulty )
	{
		// Localytics //
		PR_Localytics.Instance.MiniGameFinishedEvent( minigameName, score, difficulty );
		
		// Flurry //
		string eventName = "PowerRangers.Minigames." + minigameName;
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( eventName );
		// Score and difficulty are scaled by 10 and rounded to whole numbers, which keeps one
		// decimal place. For example, score 0.76 gives 7.6, which becomes 8, and difficulty 2.0
		// becomes 20.
		int rounded_score = UnityEngine.Mathf.RoundToInt( score * 10 );
		event_flurry.Add( "score", rounded_score );
		int rounded_difficulty = UnityEngine.Mathf.RoundToInt( difficulty * 10 );
		event_flurry.Add( "Difficulty", rounded_difficulty );
		event_flurry.Send();
	}

	public void LevelUpEvent( string rangerName, int level )
	{
		// Localytics //
		PR_Localytics.Instance.LevelUpEvent( rangerName, level );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.LevelUp" );

		event_flurry.Add( "ranger", rangerName );
		event_flurry.Send();

		// The level goes only on this second event; the first event carries the ranger name alone.
		STAnalyticsEvent event_flurry_v2 = new STAnalyticsEvent( "PowerRangers.LevelUp_PostArenaAddition" );
		
		event_flurry_v2.Add( "ranger", rangerName );
		event_flurry_v2.Add( "level", level );
		event_flurry_v2.Send();
	}

	public void StarAwardedEvent()
	{
		// Localytics //
		PR_Localytics.Instance.StarAwardedEvent();

		// Flurry //
		STAnalyticsEvent.Send( "PowerRangers.StarAwarded" );
	}

	public void BattleWonEvent( float score, int starsWon, int chapter, int scene )
	{
		// Localytics //
		PR_Localytics.Instance.BattleWonEvent( score, starsWon, chapter, scene );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.BattleWon" );
		// Builds the battle identifier from the two numbers, e.g. chapter 2 and scene 5 give
		// "chapter2_scene5".
		string battleName = "chapter" + chapter + "_scene" + scene;

		event_flurry.Add( "battleName", battleName );
		event_flurry.Add( "score", score );
		event_flurry.Add( "starsWon", starsWon );
		event_flurry.Send();
	}
	
	public void BattleLostEvent( int chapter, int scene )
	{
		// Localytics //
		PR_Localytics.Instance.BattleLostEvent( chapter, scene );
		
		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.BattleLost" );
		string battleName = "chapter" + chapter + "_scene" + scene;
		event_flurry.Add( "battleName", battleName );
		event_flurry.Send();
	}
	
	public void SceneReachedEvent( int chapter, int scene )
	{
		// Localytics //
		PR_Localytics.Instance.SceneReachedEvent( chapter, scene );
		
		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.SceneReached" );
		string sceneNumberWithChapter = "chapter" + chapter + "_scene" + scene;
		
		event_flurry.Add( "sceneName", sceneNumberWithChapter );
		event_flurry.Send();
		
		
		// Scene 0 is always the first scene, so it must be a new chapter!
		if ( scene == 0 )
		{
			// Sent after the SceneReached record, and only for scene 0. PR_Localytics gets no
			// separate chapter call.
			ChapterReachedEvent( chapter );
		}
	}
	
	private void ChapterReachedEvent( int chapter )
	{
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.ChapterReached" );
		
		event_flurry.Add( "chapter", chapter );
		// The chapter is sent both as a number and as text, e.g. 3 and "3".
		event_flurry.Add( "chapterString", chapter.ToString() );
		event_flurry.Send();
	}

	public void EnemyKOEvent( string enemyName )
	{
		// Localytics //
		PR_Localytics.Instance.EnemyKOEvent( enemyName );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.EnemyKO" );

		event_flurry.Add( "enemy", enemyName );
		event_flurry.Send();
	}

	public void RangerKOEvent( string rangerName )
	{
		// Localytics //
		PR_Localytics.Instance.RangerKOEvent( rangerName );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.RangerKO" );

		event_flurry.Add( "rangerName", rangerName );
		event_flurry.Send();
	}

	public void AttackEvent( int moveType )
	{
		// Localytics //
		PR_Localytics.Instance.AttackEvent( moveType );

		// PR_Localytics has already received the event by this point. The STAnalyticsEvent part
		// needs BattleScene for ranger names, so it is skipped when there is no scene.
		if ( BattleScene.Instance == null )
		{
			return;
		}

		// Decide the MoveUsed //
		string moveUsed = GetMoveName( moveType );

		// Flurry //
		if ( BattleScene.Instance.IsComboSelected() )
		{
			// With a combo selected, an extra ComboAttackUsed event is sent and moveUsed is
			// overwritten: moveType 0 gives ComboSaber and any other value gives ComboBlaster. The
			// PlayerAttack event below then reports this combo name instead of the GetMoveName
			// result.
			STAnalyticsEvent event_flurry_combo = new STAnalyticsEvent( "PowerRangers.ComboAttackUsed" );

			event_flurry_combo.Add( "ranger_1", BattleScene.Instance.GetComboRanger1().name );
			event_flurry_combo.Add( "ranger_2", BattleScene.Instance.GetComboRanger2().name );

			moveUsed = "ComboBlaster";
			
			if ( moveType == 0 )
			{
				moveUsed = "ComboSaber";
			}

			event_flurry_combo.Add( "moveUsed", moveUsed );
			event_flurry_combo.Send();
			}

		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.PlayerAttack" );

		// The ranger reported here is the chosen ranger, not either of the combo rangers.
		event_flurry.Add( "ranger", BattleScene.Instance.GetChosenRanger().name );
		event_flurry.Add( "moveUsed", moveUsed );
		event_flurry.Send();
	}


	/// <summary>
	/// The events from here on use the "PowerRangers.Arena." name prefix.
	/// </summary>
	public void ChallengeStartedEvent( string challengeName )
	{
		// Localytics //
		PR_Localytics.Instance.ChallengeStartedEvent( challengeName );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.Arena.ChallengeStarted" );

		event_flurry.Add( "challengeName", challengeName );
		event_flurry.Send();
	}

	public void ChallengeFailedEvent( string challengeName, int roundNumber )
	{
		PR_Localytics.Instance.ChallengeFailedEvent( challengeName, roundNumber );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.Arena.ChallengeFailed" );
		
		event_flurry.Add( "challengeName", challengeName );
		event_flurry.Add( "roundNumber", roundNumber );
		event_flurry.Send();
	}

	public void ChallengeRoundCompletedEvent( string challengeName, float score, int starsWon, int roundNumber )
	{
		// Localytics //
		PR_Localytics.Instance.ChallengeRoundCompletedEvent( challengeName, score, starsWon, roundNumber );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.Arena.ChallengeCompleted" );

		// Sent once per completed round, and roundNumber tells the rounds of one challenge apart.
		event_flurry.Add( "challengeName", challengeName );
		event_flurry.Add( "score", score );
		event_flurry.Add( "starsWon", starsWon );
		event_flurry.Add( "roundNumber", roundNumber );
		event_flurry.Send();
	}

	public void TrainingStartedEvent()
	{
		// Localytics //
		PR_Localytics.Instance.TrainingStartedEvent();

		// Flurry //
		STAnalyticsEvent.Send( "PowerRangers.Arena.TrainingStarted" );
	}

	public void TrainingMoveEvent( int moveType )
	{
		// Localytics //
		PR_Localytics.Instance.TrainingMoveEvent( moveType );

		if ( BattleScene.Instance == null )
		{
			return;
		}

		// Decide the MoveUsed //
		string moveUsed;

		// In a combo, ComboMoveEvent sends its own TrainingComboAttackUsed event and returns the
		// combo name, which the TrainingMove event below reuses. Otherwise the plain or Megazord
		// move name is used.
		if ( BattleScene.Instance.IsComboSelected() )
		{
			moveUsed = ComboMoveEvent( moveType );
		}
		else
		{
			moveUsed = GetMoveName( moveType );
		}

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.Arena.TrainingMove" );
		
		event_flurry.Add( "rangerName", BattleScene.Instance.GetChosenRanger().name );
		event_flurry.Add( "moveUsed", moveUsed );
		event_flurry.Send();
	}

	public void ArenaRangerPickEvent( string rangerName, bool isTraining )
	{
		// Localytics //
		PR_Localytics.Instance.ArenaRangerPickEvent( rangerName, isTraining );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.Arena.RangerPick" );

		event_flurry.Add( "rangerName", rangerName );

		if ( isTraining )
		{
			// The bool is reported as the text "Training" or "Challenge" under the key "mode".
			event_flurry.Add( "mode", "Training" );
		}
		else
		{
			event_flurry.Add( "mode", "Challenge" );
		}
		
		event_flurry.Send();
	}

	public void TrainingEnemyPickEvent( string enemyName )
	{
		// Localytics //
		PR_Localytics.Instance.TrainingEnemyPickEvent( enemyName );

		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.Arena.TrainingEnemyPicked" );

		event_flurry.Add( "enemyName", enemyName );
		event_flurry.Send();
	}



	// Private Functions //
	private string ComboMoveEvent( int moveType )
	{
		// Repeats the caller's null check, so it returns an empty name instead of reading combo
		// rangers from a missing scene.
		if ( BattleScene.Instance == null )
		{
			return string.Empty;
		}
		
		// Flurry //
		STAnalyticsEvent event_flurry = new STAnalyticsEvent( "PowerRangers.TrainingComboAttackUsed" );
		
		event_flurry.Add( "ranger_1", BattleScene.Instance.GetComboRanger1().name );
		event_flurry.Add( "ranger_2", BattleScene.Instance.GetComboRanger2().name );
		
		// Uses the same rule as the combo branch in AttackEvent: moveType 0 gives ComboSaber and
		// anything else gives ComboBlaster.
		string moveUsed = "ComboBlaster";
		
		if ( moveType == 0 )
		{
			moveUsed = "ComboSaber";
		}
		
		event_flurry.Add( "moveUsed", moveUsed );
		event_flurry.Send();

		return moveUsed;
	}

	/// <summary>
	/// Maps moveType 0 to 3 to punch, kick, blaster and saber. Any other value returns
	/// "NoNameSaved" at once without reading BattleScene. For 0 to 3 it reads BattleScene.Instance
	/// without a null check, so it relies on callers such as AttackEvent and TrainingMoveEvent to
	/// have checked it first.
	/// </summary>
	private string GetMoveName( int moveType )
	{
		string moveUsed = "NoNameSaved";

		switch ( moveType )
		{
		case 0:
			moveUsed = "punch";
			break;
			
		case 1:
			moveUsed = "kick";
			break;
			
		case 2:
			moveUsed = "blaster";
			break;
			
		case 3:
			moveUsed = "saber";
			break;
			
		default:
			return moveUsed;
		}

		// If we are a mega, ignore that and specialise the move type //
		if ( BattleScene.Instance.IsMegazordBattle() )
		{
			// In a Megazord battle the same four indices are renamed to Megazord moves. Index 0
			// becomes megaKick and index 1 becomes megaShoulder.
			if (moveType == 0)
			{
				moveUsed = "megaKick";
			}
			else if (moveType == 1)
			{
				moveUsed = "megaShoulder";
			}
			else if (moveType == 2)
			{
				// Index 2 depends on the chosen ranger's name: "megazord_PR" gives megaBlaster,
				// and any other name gives megaSaber.
				if ( BattleScene.Instance.GetChosenRanger().name == "megazord_PR" )
				{
					moveUsed = "megaBlaster";
				}
				else
				{
					moveUsed = "megaSaber";
				}
			}
			else if (moveType == 3)
			{
				// Index 3 checks a different name: "megazord_ST" gives megaDrill, and any other
				// name gives megaClaw.
				if ( BattleScene.Instance.GetChosenRanger().name == "megazord_ST" )
				{
					moveUsed = "megaDrill";
				}
				else
				{
					moveUsed = "megaClaw";
				}
			}
		}

		// Outside a Megazord battle, this returns the plain name chosen by the switch above.
		return moveUsed;
	}




}
