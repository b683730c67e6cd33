/*
 * Surrounds a dying boss with lightning and ends with an explosion. Start caches the head bone
 * from the BattleCharacter on the same object. While spawning is on, Update advances a timer
 * scaled by a two-second ramp and calls SpawnLightning when the timer runs out. SpawnLightning
 * launches a DeathLightning prefab whose LightningMover carries it from between root and head to a
 * random point nearby, then hands it to OnLightningComplete for destruction.
 * StopSpawningLightningAndExplode stops spawning, places an explosion, and removes this component
 * five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossDeathEffect : MonoBehaviour
{  
    private float _timeSinceLastLightning;
    private float _timeUntilNextSpawn;

    public int _minArcs = 10;
    public int _maxArcs = 25;
    public float arcRadius = 0.1f;

    public float _minTime = 0.3f;
    public float _maxTime = 1.0f;

    public int _avgSpawnsPerSecond = 50;
    public float SpawnSpeedVariation = 0.05f;

    public float _minDist = 0.3f;
    public float _maxDist = 2f;
    public float _maxHeight = 3f;

    private bool _spawnLightning = true;
    private GameObject _headBone;
    private float rampUpTime;
    private float rampUpTimeTotal = 2.0f;
    
    // Start is called before the first frame update
    void Start()
    {
        BattleCharacter bc = this.gameObject.GetComponent<BattleCharacter>();
        _headBone = bc.GetBoneGameobject(BattleCharacter.boneEnum.bone_head);
    }

    public void StopSpawningLightningAndExplode()
    {
        StartCoroutine(ExplosionCoroutine());
    }

    IEnumerator ExplosionCoroutine() 
    {        
        // The zero wait defers the rest of the coroutine past the current call, so spawning stops
        // on a later frame.
        yield return new WaitForSeconds(0f);
        _spawnLightning = false;

        Vector3 explosionPos = this.gameObject.transform.position + new Vector3(0, 1, 0);

        if (_headBone != null)
        {
            Vector3 startPos = this.transform.position;
            Vector3 endPos = _headBone.transform.position;
            // The explosion sits 0.6 of the way from the root to the head; without a head bone it
            // sits 1 unit above the root.
            explosionPos = Vector3.Lerp(startPos, endPos, 0.6f);
        }

        GameObject explosion = st.Utils.Instantiate("Prefabs/BattlePrefabs/DeathExplosion", explosionPos);
        DeletionTimerComponent dtc = explosion.AddComponent<DeletionTimerComponent>();
        dtc.StartCountdown(5.0f);

        yield return new WaitForSeconds(5.0f);

        Destroy(this);
    }

    void Update()
    {
        if (_spawnLightning == false){
            return;
        }
        
        rampUpTime += Time.deltaTime;
        // The ramp factor is 0 at start and 1 after rampUpTimeTotal seconds. At 1 s with the
        // default 2 s it is 0.5, so the timer runs at half speed and bolts come half as often.
        float percentageUsed = Mathf.Clamp(rampUpTime/rampUpTimeTotal, 0, 1);
        

        _timeSinceLastLightning += Time.deltaTime * percentageUsed;

        if (_timeSinceLastLightning > _timeUntilNextSpawn)
        {
            SpawnLightning();

            _timeSinceLastLightning = 0f;
            // With the defaults the interval is 1/50 = 0.02 s plus a draw in −0.05..0.05, giving
            // −0.03..0.07 s; a negative draw lets the next frame spawn again.
            _timeUntilNextSpawn = 1f/_avgSpawnsPerSecond;
            _timeUntilNextSpawn += Random.Range(-SpawnSpeedVariation, SpawnSpeedVariation);
        }
    }

    void SpawnLightning()
    {
        
        Vector3 origin = this.transform.position;
        Vector3 bonePosition = origin + new Vector3(0,1.5f, 0);

        if (_headBone != null)
        {
            bonePosition = _headBone.transform.position;
        }

        Vector3 spawnPos = Vector3.Lerp(origin, bonePosition, Random.Range(0.4f, 0.8f));
        spawnPos.x += Random.Range(-0.2f, 0.2f);
        spawnPos.y += Random.Range(-0.2f, 0.2f);
        spawnPos.z += Random.Range(-0.2f, 0.2f);

        GameObject lightning = st.Utils.Instantiate("Prefabs/BattlePrefabs/DeathLightning", spawnPos);
        LightningMover mover = lightning.AddComponent<LightningMover>();

        // Integer Random.Range excludes the top, so the defaults give 10 to 24 arcs.
        int arcs = Random.Range(_minArcs, _maxArcs);
        float time = Random.Range(_minTime, _maxTime);

        float x = Random.Range(_minDist, _maxDist);
        float y = Random.Range(_minDist, _maxDist);
        // Each horizontal axis gets a random sign, so the target lies 0.3 to 2 units out on x and
        // on z, in any of four quadrants.
        if (Random.value > 0.5f)
        {
            x *= -1;
        }

        if (Random.value > 0.5f)
        {
            y *= -1;
        }

        Vector3 targetPos = origin + new Vector3(x, Random.Range(-0.5f, _maxHeight), y);
        mover.Move(targetPos, time, arcs, arcRadius, OnLightningComplete);
    }


    void OnLightningComplete(GameObject Lightning)
    {
        Destroy(Lightning);
    }
}
