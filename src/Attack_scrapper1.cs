/*
 * Scripts one blaster attack on a timeline. StartAttack charges the blaster-hand bone and plays
 * the attack animation and sound. When elapsed time passes _attackAnimTime, a projectile flies
 * from that bone to _target, and its arrival callback TargetReached removes it and applies the hit
 * and detonation once. CalculateTotalTime adds wind-up, flight and padding.
 */
using UnityEngine;

public class Attack_scrapper1 : Attack_Base
{
	protected override float CalculateTotalTime()
	{
		// Scales the _travelTime field itself, so the longer flight also reaches the camera follow
		// and the projectile in SpawnProjectile; e.g. 0.6 * 1.55 = 0.93 s, giving a total of 1.1 +
		// 0.93 + 1 = 3.03 s.
		if (BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
		{
			this._travelTime *= 1.55f;
		}
		return this._attackAnimTime + this._travelTime + this._extraAnimationPad;
	}

	protected override void StartAttack()
	{
		this.StartPowerUp();
		this.StartAttackAnimation();
		this._actor.GetComponent<BattleCharacter>().PlaySfx(this._attackSound);
	}

	protected override void TriggerElements(float lastTime, float currentTime)
	{
		// Fires only on the tick whose span from lastTime to currentTime crosses the end of the
		// wind-up, so one projectile is spawned per attack.
		if (lastTime < this._attackAnimTime && currentTime >= this._attackAnimTime)
		{
			this.SpawnProjectile();
		}
	}

	private void StartPowerUp()
	{
		base.Camera_RemoveStrafe(0.7f * this._totalTime);
		ScrapperAttackComponents.SpawnBlasterCharge(this._actor, 0.3f, 1f, BattleCharacter.boneEnum.bone_scrapperBlasterHand);
	}

	private void StartAttackAnimation()
	{
		this._actor.SendMessage("AnimateToAttack", this._attackAnimation);
	}

	private void SpawnProjectile()
	{
		base.Camera_FollowAttack(this._travelTime);
		ScrapperAttackComponents.SpawnBlasterProjectile(this._travelTime, this._actor, this._target, BattleCharacter.boneEnum.bone_scrapperBlasterHand, new GameobjectMoverComponent.OnMoveComplete(this.TargetReached));
	}

	public void TargetReached(GameObject projectile)
	{
		ScrapperAttackComponents.DestroyBlasterPojectile(projectile);
		// Every arriving projectile is removed, but this flag limits HitTarget and the detonation
		// to a single run.
		if (this.detonationSpawned)
		{
			return;
		}
		this.detonationSpawned = true;
		this.SpawnDetonation();
	}

	private void SpawnDetonation()
	{
		this.HitTarget();
		ScrapperAttackComponents.SpawnBlasterDetonation(this._target);
	}

	private string _attackAnimation = "scrapper_atk_1";

	private string _attackSound = "Audio/BattleSfx/scrapper_atk_1";

	private float _attackAnimTime = 1.1f;

	private float _travelTime = 0.6f;

	private float _extraAnimationPad = 1f;

	private bool detonationSpawned;
}
