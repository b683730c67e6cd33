/*
 * Base for scripted attacks. PerformAttack stores the actor, target, damage and colours, asks the
 * subclass for the attack length, and starts a coroutine. The coroutine calls StartAttack once,
 * then calls TriggerElements each frame with the previous and current elapsed time. Camera and hit
 * helpers do only local animation when no BattleScene exists. The component destroys itself when
 * the coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public abstract class Attack_Base : MonoBehaviour
{
	//Protected Variables
	protected bool _isTestingEnvironment;

	protected float _totalTime;

	protected GameObject _actor;
	protected GameObject _target;
	protected float _magnitude;
	protected float _damage;

	protected Color _color = Color.white;
	protected Color _color2 = Color.white;
	
	//Abstract functions
	protected abstract float CalculateTotalTime();
	protected abstract void StartAttack();
	protected abstract void TriggerElements(float lastTime, float currentTime);
	
	//Main Logic
	IEnumerator AttackUpdateCoroutine()
	{
		// Starting at -1 gives the first frame a window from -1 to 0, so elements timed at zero
		// fall inside it for a subclass that compares against both bounds.
		float lastTime = -1;
		float currentTime = 0;
		
		StartAttack();

		// Runs one second past the reported length, and the call after the loop covers the last
		// frame's window before the component is removed.
		while(currentTime < _totalTime + 1)
		{
			TriggerElements(lastTime, currentTime);
			
			lastTime = currentTime;
			currentTime += Time.deltaTime;
			yield return null;
		}
		TriggerElements(lastTime, currentTime);

		Destroy(this);
	}
	
	
	//Random external functions
	public float PerformAttack(GameObject actor, GameObject target, float damage,  float magnitude)
	{
		// With no BattleScene the helpers only send AnimateToHit to the target and leave the
		// camera alone.
		_isTestingEnvironment = BattleScene.Instance == null;
		
		_actor = actor;
		_target = target;
		
		_magnitude = magnitude;

		BattleCharacter _character = actor.GetComponent<BattleCharacter>();
		if(_character) 
		{
			_color = _character.GetColor();
			_color2 = _character.GetSecondaryColor();
		}

		_damage = damage;
		_totalTime = CalculateTotalTime();
	
		StartCoroutine(AttackUpdateCoroutine());
		// Returns the length from CalculateTotalTime so callers can time events around the attack.
		return _totalTime;
	}
	//Camera Helper Methods
	protected virtual void Camera_RemoveStrafe(float time)
	{
		if(_isTestingEnvironment)
			return;
		
		CameraController.Instance.TransitionStrafeOffset(Vector3.zero, time);
	}
	protected virtual void Camera_FollowAttack(float time)
	{
		if(_isTestingEnvironment)
			return;
		
		// The focus sits half a unit up, scaled by the target's size (1 unit at scale 2). The
		// camera goes to the side at negative z, or positive z if it is already past the actor.
		// For actors left of x = 0 it stays where it is, raised 0.25 to 0.75.
		Vector3 focusOffset = new Vector3(0.0f, 0.5f, 0.0f);
		focusOffset.Scale(_target.transform.localScale);
		Vector3 focusPosition = _target.transform.position + focusOffset;
		Vector3 cameraPos = focusPosition + new Vector3(3.0f, 1.5f, -3.0f);
		if(CameraController.Instance.GetCurrentPosition().z > _actor.transform.position.z)
		{
			cameraPos = focusPosition + new Vector3(3.0f, 1.5f, 3.0f);
		}
		if(_actor.transform.position.x < 0f)
		{
			Vector3 offset = new Vector3(0f, Random.Range(0.25f, 0.75f), 0f);
			cameraPos = CameraController.Instance.GetCurrentPosition() + offset;
		}
		CameraController.Instance.TransitionView(focusPosition, cameraPos, time);
	}
	protected virtual void Camera_FollowSpecialAttack(float time)
	{
		if(_isTestingEnvironment)
			return;

		Vector3 focusPosition = new Vector3(-1.5f, 0f, 0f);
		Vector3 cameraPos = new Vector3(-1.5f, 6f, -8f);
		if(BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
		{
			focusPosition = new Vector3(-1.3f, 0f, 0f);
			cameraPos = new Vector3(-1.3f, 3f, -5f);		
		}
		CameraController.Instance.TransitionView(focusPosition, cameraPos, time);
	}
	
	//Damage helper methods
	protected void HitAllTargets()
	{
		if(_isTestingEnvironment)
		{
			_target.SendMessage("AnimateToHit", true);
			return;
		}

		BattleScene.Instance.HitAllRangersSpecial();
	}
	protected void HitTarget()
	{
		if(_isTestingEnvironment)
		{
			_target.SendMessage("AnimateToHit", false);
			return;
		}

		// The side comes from position: actors at positive x hit rangers, all others hit enemies.
		if(_actor.transform.position.x > 0f)
		{
			BattleScene.Instance.HitRanger(_target, _damage, false);
		}
		else
		{
			BattleScene.Instance.HitEnemy(_target, _damage);
		}
	}
}
