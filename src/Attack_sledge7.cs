/*
 * Runs a hovering blaster shot. Start-up charges the blaster, plays the animation and sound, and
 * starts a hover coroutine, which in turn starts a jetpack coroutine, so two code-driven
 * animations run alongside the attack clock. The hover lifts the actor 1.2 units and lowers it
 * again, while the jetpack pods slide out, emit particles and slide back in. At 2.1 s one
 * projectile is launched with the camera following, and its first arrival hits the target and
 * spawns a detonation.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Attack 7
/// </summary>
public class Attack_sledge7 : Attack_Base
{
	string _attackAnimation = "sledge_atk_7";
    string _attackSound = "Audio/BattleSfx/sledge_atk_7";
    float _attackAnimTime = 2.1f;
	float _travelTime = 0.8f;
    float _extraAnimationPad = 1f;
    bool detonationSpawned = false;

    protected override float CalculateTotalTime()
    {
        // Megazord battles stretch the flight time from 0.8 to 1.24 s, for a total of 2.1 + 1.24 +
        // 1 = 4.34 s instead of 3.9 s.
        if (BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
            _travelTime *= 1.55f; // We'll need to travel a long way in Megazord battles
        return _attackAnimTime + _travelTime + _extraAnimationPad;
    }

	protected override void StartAttack()
	{
        StartPowerUp();
	    StartAttackAnimation();
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
        StartCoroutine(HoverCoroutine());
    }

	protected override void TriggerElements(float lastTime, float currentTime)
	{
		if( lastTime < _attackAnimTime && currentTime >= _attackAnimTime )
			SpawnProjectile();
	}

    /// <summary>
    /// Drives the hover in four phases: wait 0.8 s, rise 1.0 s, hold 0.85 s, then descend over the
    /// 0.8 s phase. Each loop yields once per frame.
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
        // Subtracting the phase length carries the overshoot into the next phase instead of
        // discarding it, which keeps the phases on schedule.
        time -= waitTime;

        // Transition camera to new look at point, where we're going to hover
        CameraController.Instance.TransitionLookAt(_actor.transform.position + new Vector3(0f, 1f + heightOffset, 0f), upTime);
        while (time < upTime)
        {
            time += Time.deltaTime;
            var t = Mathf.Clamp(time / upTime, 0, 1);
            // Sine easing on t in 0..1 rises fast and then slows near the top; at t = 0.5 the
            // height is sin(π/4) × 1.2 ≈ 0.85.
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
            // Here t runs from 1 down to 0, so the same sine curve brings the height from 1.2 back
            // to 0.
            var t = Mathf.Clamp(1 - time / downTime, 0, 1);
            SetActorHeight(Mathf.Sin(t * 0.5f * Mathf.PI) * heightOffset);
            time += Time.deltaTime;
            yield return null;
        }

        // Ensure end back at y = 0
        SetActorHeight(0f);
    }

    /// <summary>
    /// Writes an absolute world y rather than an offset, so the hover assumes the actor stands at y
    /// = 0.
    /// </summary>
    void SetActorHeight(float height)
    {
        Vector3 nextPos = _actor.transform.position;
        nextPos.y = height;
        _actor.transform.position = nextPos;
    }

    /// <summary>
    /// Shows both jetpack pods and slides them from an inner pose to their rest positions. It then
    /// spawns 2.6 s of particles on each, waits 2.6 s, and slides the pods back in over 0.4 s.
    /// Finally it restores the rest positions and hides the pods.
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

        // Each jetpack bone's parent must have a child named JetpackRenderable. Otherwise
        // Transform.Find returns null and the GetComponent call on it throws.
        Renderer leftRenderer = leftJetpack.Find("JetpackRenderable").GetComponent<Renderer>();
        Renderer rightRenderer = rightJetpack.Find("JetpackRenderable").GetComponent<Renderer>();
        leftRenderer.enabled = true;
        rightRenderer.enabled = true;

        // The current local positions are captured as the out pose before anything moves. The in
        // pose is 0.25 units along each pod's own right or left axis, measured from the parent's
        // origin.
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

        // Snapping back to the captured out pose leaves the transforms as they were found once the
        // renderers are hidden.
        leftJetpack.transform.localPosition = leftOut;
        rightJetpack.transform.localPosition = rightOut;
        leftRenderer.enabled = false;
        rightRenderer.enabled = false;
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
        Camera_FollowAttack(_travelTime);
        SledgeAttackComponents.SpawnBlasterProjectile(_travelTime, _actor, _target,
            BattleCharacter.boneEnum.bone_sledgeBlasterTip, TargetReached);
    }

	public void TargetReached(GameObject projectile)
	{
        SledgeAttackComponents.DestroyBlasterPojectile(projectile);

        if (detonationSpawned)
        {
            return;
        }

        detonationSpawned = true;
        SpawnDetonation();
    }

	void SpawnDetonation()
	{
        HitTarget();
        SledgeAttackComponents.SpawnBlasterDetonation(_target);
    }
}
