/*
 * Sets up a stingrage-type battle character on CharacterAnimations. Start fills the base class's
 * hit, KO and idle name arrays and sets a random first pose-swap time. Update then sends the
 * character back to idle each time that time passes. Attacks are picked at random and attached to
 * the given controller object. In arena boss battles, a death effect spawns and every renderer is
 * hidden.
 */
using UnityEngine;
using System.Collections;
using st;

public class StingrageAnimations : CharacterAnimations
{
	#region
	float _targetPoseSwapTime 		= 2.0f;
	float _maxPoseSwapTime 			= 3.0f;
	float _minPoseSwapTime 			= 2.0f;
	#endregion

	public StingrageAnimations() { }
    
    protected override void Start()
	{
		base.Start();

		// The first deadline falls between 2 and 3 seconds, both ends included for floats.
		_targetPoseSwapTime = Random.Range(_minPoseSwapTime, _maxPoseSwapTime);

		_koPoseFadeTime = 0.35f;
		_finalWordsAnimation = "stingrage_death_stagger";
		_hitAnimations = new string[]{
			"stingrage_hit_01",
			"stingrage_hit_02",
			"stingrage_hit_03"
		};
		_hitSounds = new string[]{
			"Audio/BattleSfx/stingrage_hit_1",
			"Audio/BattleSfx/stingrage_hit_2",
			"Audio/BattleSfx/stingrage_hit_3"
		};
		_koAnimations = new string[] { "stingrage_ko" };
		_koSounds = new string[] { "Audio/BattleSfx/stingrage_ko_1" };

		_idlePoseAnimations = new string[] { "stingrage_idle" };
	}

	public override void TriggerAttackVOAnimation(int moveType)
	{
        string[] textAnims = {
            "stingrage_taunt"
        };
		// The taunt plays at once with a 0.25 fade, whatever moveType is passed.
		AnimateToPose(textAnims, -1, 0.25f, QueueMode.PlayNow);
	}

	protected override void TriggerDeathEffect()
	{
		// Both conditions must hold: an arena training or challenge battle, and a non-empty boss
		// list.
		bool arenaBattle = ArenaManager.Instance.IsArenaTrainingBattle() || ArenaManager.Instance.IsArenaChallengeBattle();
		bool bossBattle = BattleScene.Instance._bossEnemies.Count > 0;

		if (arenaBattle && bossBattle)
		{
			StartCoroutine(DeathEffectCoroutine());
		}
	}
	
	IEnumerator DeathEffectCoroutine()
	{
		SfxManager.Instance.PlaySound("Audio/BattleSfx/boss_deathEffect", null, 1.0f);
		transform.BroadcastMessage("FadeAwayShadow", 1.0f);
		
		GameObject deathEffect = st.Utils.Instantiate("Prefabs/BattlePrefabs/BossDeathEffect");

		// The effect sits at the shadow if there is one, else at the character itself.
		GameObject shadow = this.gameObject.GetComponent<BattleCharacter>().GetShadowInstance();

		if (shadow != null)
		{
			deathEffect.transform.position = shadow.transform.position;
		}
		else
		{
			deathEffect.transform.position = this.transform.position;
		}

		DeletionTimerComponent dt = deathEffect.AddComponent<DeletionTimerComponent>();
		// The effect object is removed 4 seconds after it spawns.
		dt.StartCountdown(4.0f);

		Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();

		// Hides the renderer on this object and on every descendant; objects without a Renderer
		// are skipped.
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

		// _triggeredKO stops idle swaps once the character is knocked out.
		if (_timeSincePoseChange > _targetPoseSwapTime && !_triggeredKO)
		{
			AnimateToIdlePose();
			_targetPoseSwapTime = Random.Range(_minPoseSwapTime, _maxPoseSwapTime);
		}
	}

	public override Attack_Base GetAttack(GameObject attackController)
	{
		Attack_Base newAttack;
		// Range(0, 6) yields 0 to 5, and each value has its own case, so default is never reached.
		switch (UnityEngine.Random.Range(0, 6))
		{
			case 0:
				newAttack = attackController.AddComponent<Attack_stingrage1>();
				break;
			case 1:
				newAttack = attackController.AddComponent<Attack_stingrage2>();
				break;
			case 2:
				newAttack = attackController.AddComponent<Attack_stingrage3>();
				break;
			case 3:
				newAttack = attackController.AddComponent<Attack_stingrage4>();
				break;
			case 4:
				newAttack = attackController.AddComponent<Attack_stingrage5>();
				break;
			case 5:
				newAttack = attackController.AddComponent<Attack_stingrage6>();
				break;
			default:
				newAttack = attackController.AddComponent<Attack_stingrage1>();
				break;
		}

		return newAttack;
	}

	public override Attack_Base GetSpecialAttack(GameObject attackController)
	{
		Attack_Base newAttack;
		// Always 0, and both branches add Attack_stingrage_special anyway.
		int type = UnityEngine.Random.Range(0, 1);
		switch (type)
		{
			case 0:
				newAttack = attackController.AddComponent<Attack_stingrage_special>();
				break;
			default:
				newAttack = attackController.AddComponent<Attack_stingrage_special>();
				break;
		}

		return newAttack;
	}
}
