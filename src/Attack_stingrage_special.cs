/*
 * Stingrage special attack whose length depends on guard difficulty. Outside the testing
 * environment it strikes every living ranger at once. After a 1 s wind-up with staff lightning
 * charges, an electric ball flies from the staff tip to each ranger in _rangers_live. Coroutines
 * timed to the travel time then call HitAllTargets and spawn one detonation per ranger. In the
 * testing environment a single ball goes to _target, and its arrival applies the hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attack_stingrage_special : Attack_Base 
{
	private string _attackAnimation = "stingrage_atk_1";
	private string _attackSound = "Audio/BattleSfx/stingrage_atk_special";
	private float _attackAnimTime = 1f;
	private float _travelTime = .9f;

	protected override float CalculateTotalTime(){
		// Mathf.Lerp clamps its factor to 0–1, so the average runs from 5 s at difficulty 0 down
		// to 3 s at 1, for example 4 s at 0.5.
		float averageTime = Mathf.Lerp(5f, 3f, GameData.Instance.data.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_guard));
		if(BattleScene.Instance != null && BattleScene.Instance.IsMegazordBattle()){
			averageTime *= .7f;
		}
		// Travel fills the average minus half the wind-up, so the total is averageTime + 0.5. For
		// example, 4 gives travel 3.5 and a total of 4.5 s; megazord 2.8 gives travel 2.3 and a
		// total of 3.3 s.
		_travelTime = averageTime - _attackAnimTime * .5f;
		return (_attackAnimTime + _travelTime);
	}

	protected override void StartAttack()
	{
		float totalAnimTime = _attackAnimTime + _travelTime;
		Camera_FollowSpecialAttack(totalAnimTime);

		StartPowerUp();
		StartAttackAnimation();

		_actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
	}

	protected override void TriggerElements(float lastTime, float currentTime)
	{
		if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
			SpawnProjectile();
	}

	private void StartPowerUp()
	{
		Camera_RemoveStrafe(.7f * _totalTime);
		StingrageAttackComponents.SpawnLightningCharge(_actor, 0, 2, BattleCharacter.boneEnum.bone_stingrageStaffLeft);
		StingrageAttackComponents.SpawnLightningCharge(_actor, 0, 2, BattleCharacter.boneEnum.bone_stingrageStaffMiddle);
		StingrageAttackComponents.SpawnLightningCharge(_actor, 0, 2, BattleCharacter.boneEnum.bone_stingrageStaffRight);
	}

	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	private void SpawnProjectile()
	{
		if (_isTestingEnvironment)
		{	// run regular target reached
			StingrageAttackComponents.SpawnElectricBallProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
		}
		else
		{	// do hit all targets
			StartCoroutine(HitAllCoroutine(_travelTime));
			// The live list is read once, at spawn time; each ranger gets its own detonation
			// coroutine and ball.
			for (int i = 0; i < BattleScene.Instance._rangers_live.Count; i++)
			{
				StartCoroutine(DetonationCoroutine(BattleScene.Instance._rangers_live[i], _travelTime));
				StingrageAttackComponents.SpawnElectricBallProjectile(_travelTime, _actor, BattleScene.Instance._rangers_live[i], BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
			}
		}
	}

	IEnumerator HitAllCoroutine(float timeTotal)
	{
		float time = 0;
		// Adds frame times until at least timeTotal has passed, so the hit lands on the first
		// frame past the travel time, close to when the balls arrive.
		while (time < timeTotal)
		{
			time += Time.deltaTime;
			yield return null;
		}

		HitAllTargets();
	}

	IEnumerator DetonationCoroutine(GameObject target, float timeTotal)
	{
		float time = 0;
		while (time < timeTotal)
		{
			time += Time.deltaTime;
			yield return null;
		}

		SpawnDetonation(target);
	}

	public void TargetReached(GameObject projectile)
	{
		StingrageAttackComponents.DestroyElectricBallPojectile(projectile);

		// only do individual detonations if this is a range target attack (test)
		if (_isTestingEnvironment)
		{
			SpawnDetonation(_target);
			HitTarget();
		}
	}

	private void SpawnDetonation(GameObject target)
	{
		StingrageAttackComponents.SpawnElectricBallDetonation_Ball(target);
	}
}
