/*
 * Sets up a sledge-type battle character on top of CharacterAnimations: its animation and sound
 * names, idle pose cycling, attack picks and a boss death effect. Start fills the base class's
 * arrays and the first pose-swap deadline. Each Update compares the base's _timeSincePoseChange
 * with that deadline to return to idle. TriggerDeathEffect starts DeathEffectCoroutine only in
 * arena boss battles.
 */
using UnityEngine;
using System.Collections;
using st;

public class SledgeAnimations : CharacterAnimations
{
	#region
	/// <summary>
	/// Seconds of pose time before Update returns to idle; Start and Update reroll it between the
	/// two limits below.
	/// </summary>
	float _targetPoseSwapTime 		= 2.0f;
	float _maxPoseSwapTime 			= 3.0f;
	float _minPoseSwapTime 			= 2.0f;
	#endregion

	public SledgeAnimations() { }
    
    protected override void Start()
	{
		base.Start();

		// Float Random.Range includes both ends, so the first swap comes after 2 to 3 seconds.
		_targetPoseSwapTime = Random.Range(_minPoseSwapTime, _maxPoseSwapTime);

		_koPoseFadeTime = 0.35f;
		_finalWordsAnimation = "sledge_death_stagger";
		_hitAnimations = new string[]{
			"sledge_hit_1",
			"sledge_hit_2",
			"sledge_hit_3"
		};
		_hitSounds = new string[]{
			"Audio/BattleSfx/sledge_hit_1",
			"Audio/BattleSfx/sledge_hit_2",
			"Audio/BattleSfx/sledge_hit_2"
		};
		_koAnimations = new string[] { "sledge_ko" };
		_koSounds = new string[] { "Audio/BattleSfx/sledge_ko_1" };

		_idlePoseAnimations = new string[] { "sledge_idle" };
	}

	/// <summary>
	/// moveType is ignored; every call plays the one taunt pose at once with a 0.25 fade.
	/// </summary>
	public override void TriggerAttackVOAnimation(int moveType)
	{
        string[] textAnims = {
            "sledge_taunt"
        };
		AnimateToPose(textAnims, -1, 0.25f, QueueMode.PlayNow);
	}

	protected override void TriggerDeathEffect()
	{
		bool arenaBattle = ArenaManager.Instance.IsArenaTrainingBattle() || ArenaManager.Instance.IsArenaChallengeBattle();
		bool bossBattle = BattleScene.Instance._bossEnemies.Count > 0;

		// Needs both an arena training or challenge battle and at least one boss enemy; otherwise
		// no effect plays.
		if (arenaBattle && bossBattle)
		{
			StartCoroutine(DeathEffectCoroutine());
		}
	}
	
	/// <summary>
	/// All work happens before the single yield, so sound, effect and hidden renderers appear in
	/// the starting frame.
	/// </summary>
	IEnumerator DeathEffectCoroutine()
	{
		SfxManager.Instance.PlaySound("Audio/BattleSfx/boss_deathEffect", null, 1.0f);
		transform.BroadcastMessage("FadeAwayShadow", 1.0f);
		
		GameObject deathEffect = st.Utils.Instantiate("Prefabs/BattlePrefabs/BossDeathEffect");

		GameObject shadow = this.gameObject.GetComponent<BattleCharacter>().GetShadowInstance();

		if (shadow != null)
		{
			deathEffect.transform.position = shadow.transform.position;
		}
		else
		{
			deathEffect.transform.position = this.transform.position;
		}

		// The spawned effect deletes itself after 4 seconds.
		DeletionTimerComponent dt = deathEffect.AddComponent<DeletionTimerComponent>();
		dt.StartCountdown(4.0f);

		// GetComponentsInChildren also returns this object's own Transform, so its renderer is
		// hidden too.
		Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();

		for (int i = 0; i < childTransforms.Length; i++)
		{
			if (childTransforms[i].gameObject.GetComponent<Renderer>())
			{
				childTransforms[i].gameObject.GetComponent<Renderer>().enabled = false;
			}
		}

		yield return null;
	}

	public override void Update()
	{
		base.Update();

		// After a KO is triggered, idle cycling stops.
		if (_timeSincePoseChange > _targetPoseSwapTime && !_triggeredKO)
		{
			AnimateToIdlePose();
			_targetPoseSwapTime = Random.Range(_minPoseSwapTime, _maxPoseSwapTime);
		}
	}

	public override Attack_Base GetAttack(GameObject attackController)
	{
		Attack_Base newAttack;
		// Int Random.Range excludes the top, giving 0 to 6; 3 has no case and goes to default, so
		// Attack_sledge1 gets two chances in seven.
		switch (UnityEngine.Random.Range(0, 7))
		{
            case 0:
                newAttack = attackController.AddComponent<Attack_sledge1>();
                break;
            case 1:
                newAttack = attackController.AddComponent<Attack_sledge2>();
                break;
            case 2:
                newAttack = attackController.AddComponent<Attack_sledge3>();
                break;
            case 4:
                newAttack = attackController.AddComponent<Attack_sledge5>();
                break;
            case 5:
                newAttack = attackController.AddComponent<Attack_sledge6>();
                break;
            case 6:
                newAttack = attackController.AddComponent<Attack_sledge7>();
                break;
			default:
				newAttack = attackController.AddComponent<Attack_sledge1>();
				break;
		}

		return newAttack;
	}

	public override Attack_Base GetSpecialAttack(GameObject attackController)
	{
		Attack_Base newAttack;
		// Int Random.Range(0, 1) always returns 0, and both branches add the same attack.
		int type = UnityEngine.Random.Range(0, 1);
		switch (type)
		{
			case 0:
				newAttack = attackController.AddComponent<Attack_sledge_special>();
				break;
			default:
				newAttack = attackController.AddComponent<Attack_sledge_special>();
				break;
		}

		return newAttack;
	}
}
