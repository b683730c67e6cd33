/*
 * Runs the special attack. The camera follows for the whole hover, the blaster charges, the
 * animation and sound play, and the same code-driven hover and jetpack coroutines start. At 2.1 s
 * the attack fires; outside testing, one projectile goes to each live ranger. Separate timers then
 * hit all targets and spawn one detonation per ranger after the flight time, so arrivals only
 * destroy projectiles. The attack's length scales with the guard difficulty.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Special attack for Sledge
/// </summary>
public class Attack_sledge_special : Attack_Base
{
	string _attackAnimation = "sledge_atk_7";
	string _attackSound = "Audio/BattleSfx/sledge_atk_special";
	float _attackAnimTime = 2.1f;
	float _travelTime = 0.9f;

	protected override float CalculateTotalTime()
	{
        // Mathf.Lerp clamps its third argument to 0..1, so hover time runs from 5 s at difficulty
        // 0 to 3 s at difficulty 1, for example 4 s at 0.5.
        float hoverTime = Mathf.Lerp(5f, 3f, GameData.Instance.data.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_guard));

        if ((BattleScene.Instance != null) && (BattleScene.Instance.IsMegazordBattle()))
            hoverTime *= 0.7f; // We'll be hiding in the 0.7 section of the Megazord animation

        // Flight time is the hover time minus half the fire time, so the total is hover + 1.05. At
        // difficulty 0, flight is 3.95 s and the total is 6.05 s. The shortest case, a Megazord
        // battle at difficulty 1, gives hover 2.1, flight 1.05 and total 3.15 s. The value is
        // recomputed from scratch on each call.
        _travelTime = hoverTime - 0.5f * _attackAnimTime;
		return _attackAnimTime + _travelTime;
	}

	protected override void StartAttack()
	{
        // Relies on CalculateTotalTime having set _travelTime first; otherwise the initial 0.9
        // gives 3.0 s.
        float totalHoverTime = _attackAnimTime + _travelTime;
        Camera_FollowSpecialAttack(totalHoverTime);
        StartPowerUp();
		StartAttackAnimation();
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
        StartCoroutine(HoverCoroutine());
    }

    /// <summary>
    /// Uses the same four-phase hover (0.8 s wait, 1.0 s rise to 1.2 units, 0.85 s hold, then
    /// descent) on fixed timings that do not follow the difficulty-scaled total, and with no camera
    /// look-at change.
    /// </summary>
    IEnumerator HoverCoroutine()
    {
        StartCoroutine(JetpackOutCoroutine());
        // Animation is generated through code
        float heightOffset = 1.2f;
        float time = 0;

        float waitTime = 0.8f;
        float upTime = 1.0f;
        float hoverTime = 0.85f;
        float downTime = 0.8f;

        while (time < waitTime)
        {
            time += Time.deltaTime;
            yield return null;
        }
        time -= waitTime;

        while (time < upTime)
        {
            time += Time.deltaTime;
            var t = Mathf.Clamp(time / upTime, 0, 1);
            SetActorHeight(Mathf.Sin(t * 0.5f * Mathf.PI) * heightOffset);
            yield return null;
        }
        time -= upTime;

        while (time < hoverTime)
        {
            time += Time.deltaTime;
            yield return null;
        }
        time -= hoverTime;

        while (time < downTime)
        {
            time += Time.deltaTime;
            var t = Mathf.Clamp(1 - time / downTime, 0, 1);
            SetActorHeight(Mathf.Sin(t * 0.5f * Mathf.PI) * heightOffset);
            time += Time.deltaTime;
            yield return null;
        }

        // Ensure end back at y = 0
        SetActorHeight(0f);
    }

    void SetActorHeight(float height)
    {
        Vector3 nextPos = _actor.transform.position;
        nextPos.y = height;
        _actor.transform.position = nextPos;
    }

    /// <summary>
    /// Shows the jetpack pods and slides them out to their captured rest positions. It spawns 2.6 s
    /// of particles on each, waits, slides them in over 0.4 s, then restores the rest positions and
    /// hides the pods. Each pod's parent needs a JetpackRenderable child.
    /// </summary>
    IEnumerator JetpackOutCoroutine()
    {
        float time = 0;
        float firstWaitTime = 0.3f;
        float outTime = 0.4f;
        float waitTime = 2.6f;
        float inTime = 0.4f;

        BattleCharacter bc = _actor.GetComponent<BattleCharacter>();
        Transform leftJetpack = bc.GetBoneGameobject(BattleCharacter.boneEnum.bone_sledgeJetpackLeft).transform.parent;
        Transform rightJetpack = bc.GetBoneGameobject(BattleCharacter.boneEnum.bone_sledgeJetpackRight).transform.parent;

        Renderer leftRenderer = leftJetpack.Find("JetpackRenderable").GetComponent<Renderer>();
        Renderer rightRenderer = rightJetpack.Find("JetpackRenderable").GetComponent<Renderer>();
        leftRenderer.enabled = true;
        rightRenderer.enabled = true;

        Vector3 leftOut = leftJetpack.localPosition;
        Vector3 rightOut = rightJetpack.localPosition;
        Vector3 leftIn = leftJetpack.localRotation * Vector3.right * 0.25f;
        Vector3 rightIn = rightJetpack.localRotation * Vector3.left * 0.25f;

        // Ensure in position
        leftJetpack.transform.localPosition = leftIn;
        rightJetpack.transform.localPosition = rightIn;

        time = 0;
        while (time < firstWaitTime)
        {
            time += Time.deltaTime;
            yield return null;
        }

        while (time < outTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp(time / outTime, 0, 1);
            leftJetpack.transform.localPosition = Vector3.Lerp(leftIn, leftOut, t);
            rightJetpack.transform.localPosition = Vector3.Lerp(rightIn, rightOut, t);
            yield return null;
        }
        SledgeAttackComponents.SpawnJetpackParticles(_actor, BattleCharacter.boneEnum.bone_sledgeJetpackLeft, waitTime);
        SledgeAttackComponents.SpawnJetpackParticles(_actor, BattleCharacter.boneEnum.bone_sledgeJetpackRight, waitTime);

        time = 0;
        while (time < waitTime)
        {
            time += Time.deltaTime;
            yield return null;
        }

        time = 0;
        while (time < inTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp(time / inTime, 0, 1);
            leftJetpack.transform.localPosition = Vector3.Lerp(leftOut, leftIn, t);
            rightJetpack.transform.localPosition = Vector3.Lerp(rightOut, rightIn, t);
            yield return null;
        }

        leftJetpack.transform.localPosition = leftOut;
        rightJetpack.transform.localPosition = rightOut;
        leftRenderer.enabled = false;
        rightRenderer.enabled = false;
    }

    protected override void TriggerElements(float lastTime, float currentTime)
	{
		if( lastTime < _attackAnimTime && currentTime >= _attackAnimTime )
			SpawnProjectile();
    }

    void StartPowerUp()
	{
        Camera_RemoveStrafe(0.7f * _totalTime); // No strafe, but if we start one, remove it at strafe ratio

        SledgeAttackComponents.SpawnBlasterCharge(_actor, 0f, 2.7f,
            BattleCharacter.boneEnum.bone_sledgeBlasterTip);
    }

    void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	void SpawnProjectile()
	{
        // In the testing environment a single projectile goes to _target, and its arrival in
        // TargetReached spawns the detonation.
        if (_isTestingEnvironment)
        {
            SledgeAttackComponents.SpawnBlasterProjectile(_travelTime, _actor, _target,
                BattleCharacter.boneEnum.bone_sledgeBlasterTip, TargetReached);
        }
        else
        {
            // The hit is timed by elapsed frames rather than by projectile arrival. It therefore
            // lands once after _travelTime whatever the number of rangers, even when the live list
            // is empty.
            StartCoroutine(HitAllCoroutine(_travelTime));

            for (int i = 0; i < BattleScene.Instance._rangers_live.Count; i++)
            {
                // Each ranger gets its own timer and projectile. The ranger is passed as an
                // argument, so every coroutine keeps the one read at this index.
                StartCoroutine(DetonationCoroutine(BattleScene.Instance._rangers_live[i], _travelTime));
                SledgeAttackComponents.SpawnBlasterProjectile(_travelTime, _actor, BattleScene.Instance._rangers_live[i],
                    BattleCharacter.boneEnum.bone_sledgeBlasterTip, TargetReached);
            }
        }
    }

    /// <summary>
    /// Accumulates deltaTime until it reaches timeTotal and fires on the first frame at or past it;
    /// a zero or negative total would fire immediately inside StartCoroutine.
    /// </summary>
    IEnumerator HitAllCoroutine(float timeTotal)
    {
        float time = 0;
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

    /// <summary>
    /// Called by each projectile on arrival. Outside testing the detonations come from
    /// DetonationCoroutine, so here the projectile is only destroyed.
    /// </summary>
    public void TargetReached(GameObject projectile)
	{
        SledgeAttackComponents.DestroyBlasterPojectile(projectile);

        // Only detonate from target reached if we're in testing environment
        if (_isTestingEnvironment)
            SpawnDetonation(_target);
    }

	void SpawnDetonation(GameObject target)
	{
        SledgeAttackComponents.SpawnBlasterDetonation_Special(target);
    }
}
