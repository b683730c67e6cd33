using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tuning values. hp_* and level_* are static state that the Init methods rewrite before each
/// battle and the damage calculations read.
/// </summary>
public class GlobalVariables
{
    // The real Logic to adjust difficluty is going to have to modify the HP element of values for now..

    #region VISUALS/COSMETICS - POSITION
		public const float VO_selectRangerPromptDelay = 25f;
		public const float POS_combatantDistantMultiplier_X = 0.8f;
		public const float POS_combatantDistantMultiplier_Y = 0.8f;
    #endregion

    #region VISUALS/COSMETICS - CAMERA
    public const float CAM_megazordCameraTransitionSpeedMultiplier = 1.5f;
    public const float CAM_defaultRangerTransitionTime = 0.4f;
    public const float CAM_defaultEnemyTransitionTime = 0.65f;
    public const float CAM_defaultRecoveryMiniGameTime = 1.5f;
    public const float CAM_defaultAttackMoveTime = 1.0f;
    public const float CAM_defaultGuardMiniGameTime = 2.0f;
    public const float CAM_defaultReturnToDefaultTime = 1.0f;
    #endregion

    #region VISUALS/COSMETICS - ATTACK
    public const float atk_megazordAttackSpeedMultiplier = 1.55f;
    public const float atk_defaultAttackTravelTime = 1.0f;
    #endregion

    #region DAMAGE (HP CHANGE) VALUES PER HIT
    public const float dmg_rangerDefault = 100f;
    public const float dmg_rangerVariation = 0.1f;
    public const float dmg_rangerLevelVariation = 0.1f;
    public const float dmg_rangerPowerUpPercentage = 0.75f;
    public const float dmg_enemyDefault = 90f;
    public const float dmg_enemyVariation = 0.1f;
    public const float dmg_bossDefault = 100f;
    public const float dmg_bossVariation = 0.1f;
    public const float dmg_specialDefault = 90f;
    public const float dmg_specialVariation = 0.15f;
    #endregion

    #region HP VALUES PER RANGER
    public const float hp_rangerLevelVariation = 0.05f;
    public const float hp_percentageOfHealthToBosses = 0.45f;
    public static float hp_ranger;
    public static float hp_enemy;
    public static float hp_boss;
    #endregion

	#region BATTLE LOGIC
    public const float logic_maxSpecialGuardPercentage = 0.8f;
    public const float logic_scoreRequiredForCombo = 2.75f;
    public const float logic_maxTurnsBetweenSpecialAttacks = 3f;
    public const float logic_averagePowerUpScore = 0.7f;
    public const float logic_difficultyDropAfterBattle = 0.85f;

    /// Difficult dynamentic values
    public const float logic_difficultyAdjustmentAverage = 0.75f;
    public const float logic_difficultyAdjustmentIncreaseRange = 0.25f;
    public const float logic_difficultyAdjustmentDecreaseRange = 0.25f;
    public const float logic_difficultyAdjustmentStep = 0.1f;
    #endregion

	#region LEVELING
    public static float level_average;
    public static float level_range;
	#endregion

	#region POWER UPS OPTIONS

	public const float pu_targetSpeedEASY = 1.5f;
	public const float pu_targetSpeedHARD = 2.5f;

	public const float pu_targetSizeEASY = 1f;
	public const float pu_targetSizeHARD = 0.7f;
	public const float pu_targetSizeVariation = 0.05f;

	public const float pu_timeEASY = 4.5f;
	public const float pu_timeHARD = 3f;

	public const int pu_numTargetsEASY = 5;
	public const int pu_numTargetsHARD = 16;
	public const int pu_numTargetsVariation = 1;

    /// MULTI-TAP
	public const int pu_mt_numHitsEASY = 5;
	public const int pu_mt_numHitsHARD = 30;

    #endregion

    #region RECOVERY OPTIONS

	public const float re_recoveryPercentageEASY = 0.45f;
	public const float re_recoveryPercentageHARD = 0.35f;

	public const float re_timeEASY = 2.5f;
	public const float re_timeHARD = 1.5f;

	public const int re_numTargetsEASY = 2;
	public const int re_numTargetsHARD = 6;

	public const float re_sizeEASY = 1f;
	public const float re_sizeHARD = 0.55f;

	public const float re_movementForceEASY = 100f;
	public const float re_movementForceHARD = 130f;
	public const float re_movementForceVariation = 5f;

    #endregion

    #region GUARD OPTIONS

	public const float gu_timeEASY = 5f;
	public const float gu_timeHARD = 3f;

    public const float gu_megazordTimeMultiplier = 0.7f;

	public const float gu_guardPerHitEASY = 0.55f;
	public const float gu_guardPerHitHARD = 0.25f;

	public const float gu_maxGuardDiffPercentageForMinimumRangers = 0.5f;

	public const float gu_sizeEASY = 1f;
	public const float gu_sizeHARD = 0.75f;

    #endregion

	#region SKU INFO

	public const string SKUName = "UnlockAllChaptes";

	#endregion
	
	/// <summary>
	/// Scene indices of battles within a chapter. GameData checks the current scene against these.
	/// AppProgress reads them under the second names, and Win, the chapter's last scene.
	/// </summary>
	public enum BattleSceneIndexs
	{
        FIRST_BATTLE = 1,
        SECOND_BATTLE = 3,
        THIRD_BATTLE = 5,
        firstBattle = FIRST_BATTLE,
        secondBattle = SECOND_BATTLE,
        thirdBattle = THIRD_BATTLE,
        Win = 6
	}
	
	public enum RangerID
	{
		RANGER_ID_RED,
		RANGER_ID_BLACK,
		RANGER_ID_GREEN,
		RANGER_ID_PINK,
		RANGER_ID_BLUE,
		RANGER_ID_MEGAZORD_PR,
		RANGER_ID_MEGAZORD_ST,
		RANGER_ID_MEGAZORD_SR,
	}
	
	public enum AttackID
	{
		ATTACK_ID_PUNCH,
		ATTACK_ID_KICK,
		ATTACK_ID_BLASTER,
		ATTACK_ID_SABRE,
	}
	
	public static Dictionary<string, RangerID> rangerNameToID;
    
    static GlobalVariables()
    {
        Dictionary<string, RangerID> tempDictionary = new Dictionary<string, RangerID>();
        tempDictionary.Add("red", RangerID.RANGER_ID_RED);
        tempDictionary.Add("black", RangerID.RANGER_ID_BLACK);
        tempDictionary.Add("green", RangerID.RANGER_ID_GREEN);
        tempDictionary.Add("pink", RangerID.RANGER_ID_PINK);
        tempDictionary.Add("blue", RangerID.RANGER_ID_BLUE);
        tempDictionary.Add("megazord_PR", RangerID.RANGER_ID_MEGAZORD_PR);
        tempDictionary.Add("megazord_ST", RangerID.RANGER_ID_MEGAZORD_ST);
        tempDictionary.Add("megazord_SR", RangerID.RANGER_ID_MEGAZORD_SR);        
        
        rangerNameToID = tempDictionary;
        // Placeholder values until InitHealthValuesForBattle and InitLevelRangeForBattle run.
        hp_ranger = 50f;  
        hp_enemy = 50f; 
        hp_boss = 50f; 
        level_average = 1f; 
        level_range = 2f;
	}
	
	// a.k.a. These are the primary variables on what to just adjust to try and make the game easier/harder overall
	public static float CalculateRangerAttackDamage(float powerUpScore, GameObject ranger)
	{
        // 25% of base damage is fixed and 75% scales with powerUpScore. A score of 0.7 gives 25 +
        // 52.5 = 77.5, then ±10% and the level factor.
        float defaultDamage = dmg_rangerDefault * (1f - dmg_rangerPowerUpPercentage);
        float powerupDamage = dmg_rangerDefault * dmg_rangerPowerUpPercentage * powerUpScore;
        float finalDamage = defaultDamage + powerupDamage;
        
		// Some randomness
		finalDamage *= 1f + Random.Range(-dmg_rangerVariation, dmg_rangerVariation);
        
		finalDamage *= GetLevelAdjustment(ranger);

		return finalDamage;
	}
	
	public static float CalculateEnemyAttackDamage(bool isBoss, GameObject targetRanger)
	{
		float damage = 0f;
		
		if (isBoss)
		{
			// Boss hits land in 90 to 110 and standard enemy hits in 81 to 99, before the level
			// factor.
			damage = dmg_bossDefault * (1f + Random.Range(-dmg_bossVariation, dmg_bossVariation));
		}
		else
		{
			damage = dmg_enemyDefault * (1f + Random.Range(-dmg_enemyVariation, dmg_enemyVariation));
		}
		
		damage *= GetLevelAdjustment(targetRanger);
		
		return damage;
	}
	
	public static float CalculateSpecialAttackDamage(GameObject targetRanger)
	{
		// Special hits fall in 76.5 to 103.5 before the level factor.
		float damage = dmg_specialDefault * (1f + Random.Range(-dmg_specialVariation, dmg_specialVariation));
		
		damage *= GetLevelAdjustment(targetRanger);
		
		return damage;
	}
	
    /// <summary>
    /// Sets hp_ranger, hp_enemy and hp_boss for the next battle. Needs one ranger and at least one
    /// enemy or boss, because float division by zero gives NaN or infinity instead of throwing. The
    /// example used below is 5 moves, 2 rangers, 2 enemies and 1 boss, so enemy damage averages
    /// (180 + 100) / 3 ≈ 93.3.
    /// </summary>
    public static void InitHealthValuesForBattle(int targetNumMoves, int numRangers, int numStandardEnemies, int numBosses)
    {
		// NOTE: WE HAVE POWERUPS THAT STRICTLY MORE THAN DOUBLE THE EXPECTED DAMAGE FOR
		// ------ THE NORMAL INPUTS.
		
		
		// Get averaged damage done per turn for enemies
		float damageDonePerTurn = ((float)numStandardEnemies * dmg_enemyDefault + (float)numBosses * dmg_bossDefault) / ((float)numStandardEnemies + (float)numBosses);
        float difficulty = 0.28f;
		
		// Difficulty 0.28 removes 14%: 93.3 × 0.86 ≈ 80.3.
		float averageDamagePerEnemyAttack = damageDonePerTurn - damageDonePerTurn * .5f * difficulty;
		
		// Each move has the ranger rotate in a circle, a fixed amount of value
		float standardMegazordRotationTime = VO_selectRangerPromptDelay;
		
		// Because of the mechanic of continuous megazord shots after combos are entered, the average time threshold between moves has been shortened by a fixed amount.
		float megazordComboValue = 52.5f;
		
		// Full time of expected move
		float estimatedTimePerMove = standardMegazordRotationTime + megazordComboValue;
		
		// For battles with multiple rangers, if there isn't a boss, we can have shorter move times, I'm estimating 2 rangers could do quicker moves, but anymore idk
		if (numRangers >= 2)
		{
			// Starting from 25 + 52.5 = 77.5 seconds: 2.75 × 10 / 7 ≈ 3.93, and 77.5 / 3.93 ≈
			// 19.7. Adding half of that gives ≈ 87.4 per move.
			float comboDivisor = logic_scoreRequiredForCombo * 10f / 7f;
			float twoRangersCombine = estimatedTimePerMove / comboDivisor;
			estimatedTimePerMove += 0.5f * twoRangersCombine;
		}
		
		// With this at 1, total damage is 80.3 × 5 ≈ 401 and total time is 87.4 × 5 ≈ 437.
		float multiplier = 1.0f;
		
		// Total Possible damage done by rangers
        float totalPossibleDamage = averageDamagePerEnemyAttack * targetNumMoves / multiplier;

        // Total possible time for battle
        float totalPossibleTime = estimatedTimePerMove * targetNumMoves;
		
		// If there are no bosses, reduce total possible time of battle as currently encounters are trivial
		if (numBosses <= 0)
		{
			// Without bosses the time budget drops 15%, so 437 becomes ≈ 371.
			totalPossibleTime *= logic_difficultyDropAfterBattle;
		}
		

		 
		// Life for each ranger always is one turn higher than enemy to make sure no ranger ever takes down another.
		hp_ranger = (totalPossibleDamage) / numRangers;
		
		// These are catastrophic events if it happens, rangers shouidn't be dying in single moves
		float minDamageForOneRanger = Mathf.Max((GlobalVariables.dmg_enemyDefault + GlobalVariables.dmg_enemyVariation), (GlobalVariables.dmg_bossDefault + GlobalVariables.dmg_bossVariation));
		// The floor is max(90.1, 100.1) × 1.1 ≈ 110.1. Here 401 / 2 ≈ 201 already exceeds it.
		hp_ranger = Mathf.Max(hp_ranger, (minDamageForOneRanger * 1.1f));
		

		// Calculate enemy travel thresholds based on current information
		if (numBosses > 0)
		{
			if (numStandardEnemies > 0)
			{
				// Bosses share 45% of the budget, ≈ 197 for one boss, leaving (437 - 197) / 2 ≈
				// 120 per enemy.
				if (numBosses > 0) { hp_boss = hp_percentageOfHealthToBosses * totalPossibleTime / numBosses; }
				hp_enemy = (totalPossibleTime - hp_boss) / numStandardEnemies;
			}
			else
			{
				// With bosses only, they split the whole budget and hp_enemy is 0.
				if (numBosses > 0) { hp_boss = totalPossibleTime / numBosses; }
				hp_enemy = 0.0f;
			}
		}
		else
		{
			hp_enemy = totalPossibleTime / numStandardEnemies;
		}
    }
	
	/// <summary>
	/// Levels 2, 3 and 7 give an average of 4 and a range of 5. An empty list gives a NaN average.
	/// </summary>
	public static void InitLevelRangeForBattle(List<string> rangerNames)
	{
		int minLevel = 10000;
		int maxLevel = 0;
		int avgLevel = 0;
		
		for (int i = 0; i < rangerNames.Count; ++i)
		{
			int rangerLevel = GameData.Instance.data.rangerLevels.GetLevel(rangerNames[i]);
			if (rangerLevel < minLevel) { minLevel = rangerLevel; }
			if (rangerLevel > maxLevel) { maxLevel = rangerLevel; }
			avgLevel += rangerLevel;
		}
		
		level_average = (float)avgLevel / (float)rangerNames.Count;
		level_range = maxLevel - minLevel;
	}
	
	private static float GetLevelAdjustment(GameObject ranger)
	{
		// When all levels are equal, damage is left unscaled.
		if (level_range == 0)
		{
			return 1f;
		}
		
		int level = GameData.Instance.data.rangerLevels.GetLevel(ranger);
		
		// A full range of deviation shifts the factor by 0.2. Level 7 gives 1 + 0.2 × 0.6 = 1.12,
		// and level 2 gives 0.92.
		float deviationT = (level - level_average) / level_range;
		
		return 1f + 0.2f * deviationT;
	}
}
