/*
 * Scripts a special attack whose flight time shrinks as guard difficulty rises. StartAttack starts
 * the camera follow, animation and sound. When elapsed time crosses _attackAnimTime,
 * TriggerElements spawns projectiles. In a test environment, five projectiles go to _target and
 * the first arrival detonates. Otherwise, four projectiles go to each live ranger, and
 * frame-counting coroutines apply damage to all targets and detonate on each ranger after
 * _travelTime. Projectile arrival then only cleans up.
 */
using System.Collections;
using UnityEngine;

public class Attack_scrapper_special : Attack_Base
{
	protected override float CalculateTotalTime()
	{
		// Mathf.Lerp clamps the difficulty to 0..1, so flight runs from 5 s at difficulty 0 down
		// to 3 s at difficulty 1.
		this._travelTime = Mathf.Lerp(5f, 3f, GameData.Instance.data.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_guard));
		if (BattleScene.Instance != null && BattleScene.Instance.IsMegazordBattle())
		{
			this._travelTime *= 0.7f;
		}
		// Takes half the wind-up out of the flight, so the total equals half the wind-up plus the
		// untrimmed flight. E.g. difficulty 0 in a megazord battle: 5 * 0.7 = 3.5, minus 0.5 gives
		// 3.0, and the total is 1 + 3.0 = 4.0 s.
		this._travelTime -= 0.5f * this._attackAnimTime;
		return this._attackAnimTime + this._travelTime;
	}

	protected override void StartAttack()
	{
		float timeUntilHit = this._attackAnimTime + this._travelTime;
		// Follows until the timed hit, covering the wind-up and the whole flight.
		base.Camera_FollowSpecialAttack(timeUntilHit);
		this.StartPowerUp();
		this.StartAttackAnimation();
		this._actor.GetComponent<BattleCharacter>().PlaySfx(this._attackSound);
	}

	protected override void TriggerElements(float lastTime, float currentTime)
	{
		if (lastTime < this._attackAnimTime && currentTime >= this._attackAnimTime)
		{
			this.SpawnProjectile();
		}
	}

	private void StartPowerUp()
	{
		base.Camera_RemoveStrafe(0.7f * this._totalTime);
		base.StartCoroutine(this.PowerUpCoroutine());
	}

	private IEnumerator PowerUpCoroutine()
	{
		yield return new WaitForSeconds(0.3f);
		yield break;
	}

	private void StartAttackAnimation()
	{
		this._actor.SendMessage("AnimateToAttack", this._attackAnimation);
	}

	private void SpawnProjectile()
	{
		// All five projectiles share _target, and firstHit in TargetReached lets only the first
		// arrival detonate. HitAllTargets is not called in this branch.
		if (this._isTestingEnvironment)
		{
			ScrapperAttackComponents.SpawnBlasterProjectile_Special(this._travelTime, this._actor, this._target, new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
			ScrapperAttackComponents.SpawnBlasterProjectile_Special(this._travelTime, this._actor, this._target, new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
			ScrapperAttackComponents.SpawnBlasterProjectile_Special(this._travelTime, this._actor, this._target, new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
			ScrapperAttackComponents.SpawnBlasterProjectile_Special(this._travelTime, this._actor, this._target, new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
			ScrapperAttackComponents.SpawnBlasterProjectile_Special(this._travelTime, this._actor, this._target, new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
		}
		else
		{
			// Damage and detonations here run on _travelTime timers, not on projectile arrivals.
			// If _rangers_live is empty, no projectiles or detonations spawn, but HitAllTargets
			// still runs.
			base.StartCoroutine(this.HitAllCoroutine(this._travelTime));
			int i = 0;
			while (i < BattleScene.Instance._rangers_live.Count)
			{
				base.StartCoroutine(this.DetonationCoroutine(BattleScene.Instance._rangers_live[i], this._travelTime));
				ScrapperAttackComponents.SpawnBlasterProjectile_Special(this._travelTime, this._actor, BattleScene.Instance._rangers_live[i], new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
				ScrapperAttackComponents.SpawnBlasterProjectile_Special(this._travelTime, this._actor, BattleScene.Instance._rangers_live[i], new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
				ScrapperAttackComponents.SpawnBlasterProjectile_Special(this._travelTime, this._actor, BattleScene.Instance._rangers_live[i], new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
				ScrapperAttackComponents.SpawnBlasterProjectile_Special(this._travelTime, this._actor, BattleScene.Instance._rangers_live[i], new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
				i++;
			}
		}
	}

	private IEnumerator HitAllCoroutine(float timeTotal)
	{
		float timeSofar = 0f;
		// Adds frame deltas until they reach the total, so the hit lands on the first frame at or
		// past timeTotal, up to a frame late. The coroutine belongs to this component and stops
		// with it.
		while (timeSofar < timeTotal)
		{
			timeSofar += Time.deltaTime;
			yield return null;
		}
		this.HitAllTargets();
		yield break;
	}

	private IEnumerator DetonationCoroutine(GameObject target, float timeTotal)
	{
		float timeSofar = 0f;
		while (timeSofar < timeTotal)
		{
			timeSofar += Time.deltaTime;
			yield return null;
		}
		this.SpawnDetonation(target);
		yield break;
	}

	public void TargetReached(GameObject projectile)
	{
		ScrapperAttackComponents.DestroyBlasterPojectile(projectile);
		// firstHit starts true and is only cleared here, so each instance detonates at most once
		// in testing.
		if (this._isTestingEnvironment && this.firstHit)
		{
			this.firstHit = false;
			this.SpawnDetonation(this._target);
		}
	}

	private void SpawnDetonation(GameObject target)
	{
		ScrapperAttackComponents.SpawnBlasterDetonation_Special(target);
	}

	private string _attackAnimation = "scrapper_atk_2";

	private string _attackSound = "Audio/BattleSfx/scrapper_atk_special";

	private float _attackAnimTime = 1f;

	private float _travelTime = 0.9f;

	private bool firstHit = true;
}
