/*
 * Tracks one battle's results. Rangers must be registered before their moves count. Each move
 * updates a running average score, a capped combo meter and a per-ranger count of attack uses.
 * Afterwards the counts become XP per ranger, and the average decides the star rating.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleProgress
{
	/// <summary>
	/// Maps a ranger name to how many times that ranger used each attack.
	/// </summary>
	public Dictionary<string, Dictionary<GlobalVariables.AttackID, int>> rangerMoves;
	public bool rangersWon;
	
	public float averageScore;
	public int totalMoves;
	
	/// <summary>
	/// Adds up clamped move scores until it reaches logic_scoreRequiredForCombo, and only
	/// ResetComboMeter clears it.
	/// </summary>
	private float _comboMeter;
	
	
	
	public BattleProgress() 
	{
		rangersWon = false;
		averageScore = 0f;
		totalMoves = 0;
	
		rangerMoves = new Dictionary<string, Dictionary<GlobalVariables.AttackID, int>>();
	}

	public void RegisterRanger(string rangerName)
	{
		if ( ! rangerMoves.ContainsKey(rangerName) )
		{
			rangerMoves.Add(rangerName, new Dictionary<GlobalVariables.AttackID, int>());
		}
	}
	
	public void ResetComboMeter()
	{
		_comboMeter = 0f;
	}
	
	public float GetComboT()
	{
		// Gives the fraction of the combo threshold reached; a meter of 1.375 against 2.75 gives
		// 0.5.
		return Mathf.Clamp(_comboMeter / GlobalVariables.logic_scoreRequiredForCombo, 0f, 1f);
	}
	
	/// <summary>
	/// A ranger's XP is the total of their recorded moves across all attacks.
	/// </summary>
	public Dictionary<string, int> GetXPToAdd()
	{
		Dictionary<string, int> xpDictionary = new Dictionary<string, int>();
		foreach (string rangerName in rangerMoves.Keys)
		{
			Dictionary<GlobalVariables.AttackID, int> attacks = rangerMoves[rangerName];
			int numMoves = 0;
			foreach (KeyValuePair<GlobalVariables.AttackID, int> pair in attacks)
			{
				numMoves += pair.Value;
			}

			xpDictionary.Add(rangerName, numMoves);
		}
	
		return xpDictionary;
	}
	
	
	public void AddRangerMove(string rangerName, GlobalVariables.AttackID attackID, float score)
	{
		if ( ! rangerMoves.ContainsKey(rangerName) )
		{
			Debug.Log("ERROR: BattleProgress::AddRangerMove() - Tried to add a move for a ranger that was not registered!");
			return;
		}
		
		// Once the meter reaches the threshold it stops growing. One add can still pass the
		// threshold by up to 1.
		if (_comboMeter < GlobalVariables.logic_scoreRequiredForCombo)
		{
			_comboMeter += Mathf.Clamp(score, 0f, 1f);
		}
	
		// Keeps a running mean of the raw, unclamped score. After 0.9 and then 0.5 it is
		// (0.9*1+0.5)/2 = 0.7.
		averageScore = (averageScore * totalMoves + score) / (totalMoves + 1);
		totalMoves++;
		
		
		Dictionary<GlobalVariables.AttackID, int> attacks;
		if (! rangerMoves.TryGetValue(rangerName, out attacks))
		{
			Debug.Log("ERROR: logic error in ERROR: BattleProgress::AddRangerMove()");
		}
		
		if (attacks.ContainsKey(attackID))
		{
			attacks[attackID] = attacks[attackID] + 1;
		}
		else
		{
			attacks.Add(attackID, 1);
		}
	}
	
	public List<string> GetRangers()
	{
		List<string> rangerNames = new List<string>();
		foreach (string rangerName in rangerMoves.Keys)
		{
			rangerNames.Add(rangerName);
		}
		
		return rangerNames;
	}
	
	/// <summary>
	/// Returns the largest single attack-use count across all rangers, or 0 when nothing has been
	/// recorded.
	/// </summary>
	private int GetMaxAwardedXP()
	{
		int maxXP = 0;
		foreach (KeyValuePair<string, Dictionary<GlobalVariables.AttackID, int>> pair in rangerMoves)
		{
			foreach (KeyValuePair<GlobalVariables.AttackID, int> attackPair in pair.Value)
			{
				maxXP = Mathf.Max(maxXP, attackPair.Value);
			}
		}
		
		return maxXP;
	}
	
	public bool IsWon()
	{
		return rangersWon;
	}
	
	/// <summary>
	/// Only a won battle earns stars: an average above 0.8 gives 3, above 0.6 gives 2, above 0.4
	/// gives 1, and anything else gives 0. For example, 0.7 gives 2.
	/// </summary>
	public int GetNumStarsWon()
	{
		if (!rangersWon)
		{
			return 0;
		}
		
		float score = averageScore;
		int numStars = 0;
		if (score > 0.8f)
		{
			numStars = 3;
		}
		else if (score > 0.6f)
		{
			numStars = 2;
		}
		else if (score > 0.4f)
		{
			numStars = 1;
		}

		return numStars;
	}
}
