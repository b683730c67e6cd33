/*
 * Drives a vivizord-type battle character on CharacterAnimations: its hit, KO and idle names, idle
 * cycling, random attacks and a dissolve death. Idle picks chain through one static pose index
 * shared by all instances of this class. Dying runs a one-second coroutine that ramps the
 * _DissolveT shader value on every child renderer.
 */
using UnityEngine;
using System.Collections;
using st;

public class VivizordAnimations : CharacterAnimations
{
	#region
    /// <summary>
    /// Shared across all VivizordAnimations instances; each idle swap passes it in and replaces it
    /// with AnimateToPose's result.
    /// </summary>
    static int staticAnimPose = -1;

    float _targetPoseSwapTime 		= 6.0f;
	float _maxPoseSwapTime 			= 20.0f;
	float _minPoseSwapTime 			= 15.0f;
	#endregion

	public VivizordAnimations() { }

	protected override void Start()
	{  
        base.Start();

		// The first idle swap comes within 0.1 to 1 second; Update later sets 15 to 20 seconds.
		_targetPoseSwapTime = Random.Range(0.1f, 1.0f);

		_hitAnimations = new string[]{
			"vivizord_hit_1",
			"vivizord_hit_2",
			"vivizord_hit_3",

		};

		_hitSounds = new string[]{
			"Audio/BattleSfx/vivizord_hit_1",
			"Audio/BattleSfx/vivizord_hit_2",
			"Audio/BattleSfx/vivizord_hit_3",

		};

		_koAnimations = new string[]{
			"vivizord_ko_1",
		};

		_koSounds = new string[]{
			"Audio/BattleSfx/vivizord_ko_1",
		};

		_idlePoseAnimations = new string[]{
			"vivizord_idle_1",
			"vivizord_idle_2",
			"vivizord_idle_3",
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
        // Keeps _currentIdlePose in step with the shared index.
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
		// Starts the dissolve on any death, without checking the battle type.
		StartCoroutine(DeathEffectCoroutine());
	}
	
	IEnumerator DeathEffectCoroutine()
	{
        SfxManager.Instance.PlaySound("Audio/BattleSfx/vivizord_deathEffect", null, 1.0f);
        Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();

		float time = 0.0f;
		float totalTime = 1.0f;

		transform.BroadcastMessage("FadeAwayShadow", totalTime);
		
		while (time < totalTime)
		{
			time += Time.deltaTime;

			// time/totalTime is clamped so a long last frame cannot push the value past 1.
			float disolveT = Mathf.Clamp(time/totalTime, 0.0f, 1.0f);

			for(int i = 0; i < childTransforms.Length; i++)
			{
				if (childTransforms[i].gameObject.GetComponent<Renderer>())
				{
					// Accessing .material makes a per-renderer copy, so other objects sharing the
					// material are untouched.
					childTransforms[i].gameObject.GetComponent<Renderer>().material.SetFloat("_DissolveT", disolveT);
				}
			}
			
			yield return null;
		}

		// A final pass sets 1 so the dissolve ends complete.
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

		// Values 0 to 6 each have a case; the default branch is never taken.
		switch (UnityEngine.Random.Range(0, 7))
		{
			case 0:
                newAttack = attackController.AddComponent<Attack_vivizord_1>();
                break;
			case 1:
                newAttack = attackController.AddComponent<Attack_vivizord_2>();
                break;
			case 2:
                newAttack = attackController.AddComponent<Attack_vivizord_3>();
                break;
			case 3:
                newAttack = attackController.AddComponent<Attack_vivizord_4>();
                break;
			case 4:
                newAttack = attackController.AddComponent<Attack_vivizord_5>();
                break;
			case 5:
                newAttack = attackController.AddComponent<Attack_vivizord_6>();
                break;
			case 6:
                newAttack = attackController.AddComponent<Attack_vivizord_7>();
                break;
			default:
				newAttack = attackController.AddComponent<Attack_vivizord_1>();
				break;
		}

		return newAttack;
	}
}
