/*
 * Drives a vivex-type battle character on CharacterAnimations: hit, KO and idle name sets, idle
 * pose cycling, attack picks and a dissolve death. Idle swaps go through overrides that read and
 * write one static pose index. That index is shared by every VivexAnimation instance. On death, a
 * coroutine raises the shader value _DissolveT on all child renderers over one second.
 */
using UnityEngine;
using System.Collections;
using st;


public class VivexAnimation : CharacterAnimations
{
	#region
    /// <summary>
    /// Static, so all vivex characters feed the same last-pose index into AnimateToPose; -1 is its
    /// value before any idle swap.
    /// </summary>
    static int staticAnimPose = -1;

    float _targetPoseSwapTime 		= 6.0f;
	float _maxPoseSwapTime 			= 20.0f;
	float _minPoseSwapTime 			= 15.0f;
	#endregion

	public VivexAnimation() { }

	protected override void Start()
	{  
        base.Start();

		// Overrides the 6.0 default so the first idle swap comes within 0.1 to 1 second; later
		// swaps wait 15 to 20 seconds.
		_targetPoseSwapTime = Random.Range(0.1f, 1.0f);

		_hitAnimations = new string[]{
			"vivex_hit_1",
			"vivex_hit_2",
			"vivex_hit_3",
			"vivex_hit_4",
		};

		_hitSounds = new string[]{
			"Audio/BattleSfx/vivex_hit_1",
			"Audio/BattleSfx/vivex_hit_2",
			"Audio/BattleSfx/vivex_hit_3",
			"Audio/BattleSfx/vivex_hit_4",
		};

		_koAnimations = new string[]{ 
			"vivex_ko_1",
			"vivex_ko_3",
			"vivex_ko_4"
		};

		_koSounds = new string[]{
			"Audio/BattleSfx/vivex_ko_1",
			"Audio/BattleSfx/vivex_ko_3",
			"Audio/BattleSfx/vivex_ko_4"
		};

		_idlePoseAnimations = new string[]{
			"vivex_idle_1",
			"vivex_idle_2",
			"vivex_idle_3",
			"vivex_idle_5",
			"vivex_idle_6",
			"vivex_idle_7",
		};
	}

	public override void Update()
	{
		base.Update();

		if (_timeSincePoseChange > _targetPoseSwapTime && !_triggeredKO)
		{
			AnimateToIdlePose();

			_targetPoseSwapTime = Random.Range(_minPoseSwapTime, _maxPoseSwapTime);
		}
    }

    public override void AnimateToIdlePose()
    {
        // Passes the shared last pose in and stores the returned index both in the static field
        // and in the base's _currentIdlePose.
        staticAnimPose = AnimateToPose(_idlePoseAnimations, staticAnimPose, _idlePoseFadeTime, QueueMode.PlayNow);
        _currentIdlePose = staticAnimPose;
    }

    public override void AnimateToIdlePose(QueueMode mode)
    {
        staticAnimPose = AnimateToPose(_idlePoseAnimations, staticAnimPose, _idlePoseFadeTime, mode);
        _currentIdlePose = staticAnimPose;
    }
    
	protected override void TriggerDeathEffect()
	{
		// Runs on every death, with no battle-type check.
		StartCoroutine(DeathEffectCoroutine());
	}
	
	IEnumerator DeathEffectCoroutine()
	{
        SfxManager.Instance.PlaySound("Audio/BattleSfx/vivex_deathEffect", null, 1.0f);
        Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();

		float time = 0.0f;
		float totalTime = 1.0f;

		transform.BroadcastMessage("FadeAwayShadow", totalTime);
		
		// Example: with frames of 0.4 seconds, _DissolveT goes 0.4, 0.8, then 1.2 clamped to 1,
		// and the loop ends.
		while (time < totalTime)
		{
			time += Time.deltaTime;

			float disolveT = Mathf.Clamp(time/totalTime, 0.0f, 1.0f);

			for(int i = 0; i < childTransforms.Length; i++)
			{
				if (childTransforms[i].gameObject.GetComponent<Renderer>())
				{
					// Renderer.material gives this renderer its own material instance, so only
					// this character dissolves.
					childTransforms[i].gameObject.GetComponent<Renderer>().material.SetFloat("_DissolveT", disolveT);
				}
			}
			
			yield return null;
		}

		// Sets exactly 1 after the loop, so each renderer ends fully dissolved.
		for(int i = 0; i < childTransforms.Length; i++)
		{
			if (childTransforms[i].gameObject.GetComponent<Renderer>())
			{
				childTransforms[i].gameObject.GetComponent<Renderer>().material.SetFloat("_DissolveT", 1.0f);
			}
		}
	}

	public override Attack_Base GetAttack(GameObject attackController)
	{
		Attack_Base newAttack;

		// Range(0, 10) gives 0 to 9, each with a case, so the default is unreachable.
		switch (UnityEngine.Random.Range(0, 10))
		{
			case 0:
				newAttack = attackController.AddComponent<Attack_vivexPunch1>();
				break;
			case 1:
				newAttack = attackController.AddComponent<Attack_vivexPunch2>();
				break;
			case 2:
				newAttack = attackController.AddComponent<Attack_vivexPunch3>();
				break;
			case 3:
				newAttack = attackController.AddComponent<Attack_vivexPunch4>();
				break;
			case 4:
				newAttack = attackController.AddComponent<Attack_vivexPunch5>();
				break;
			case 5:
				newAttack = attackController.AddComponent<Attack_vivexKick1>();
				break;
			case 6:
				newAttack = attackController.AddComponent<Attack_vivexKick2>();
				break;
			case 7:
				newAttack = attackController.AddComponent<Attack_vivexKick3>();
				break;
			case 8:
				newAttack = attackController.AddComponent<Attack_vivexShoot1>();
				break;
			case 9:
				newAttack = attackController.AddComponent<Attack_vivexShoot2>();
				break;
			default:
				newAttack = attackController.AddComponent<Attack_vivexPunch2>();
				break;
		}

		return newAttack;
	}
}
