/*
 * Spawns lightning bolts around this object in repeating bursts. Each Update advances a spawn
 * timer scaled by a cycling factor; when the timer runs out, a DeathLightning prefab is launched
 * whose LightningMover travels to a random point nearby and is destroyed by OnLightningComplete.
 */
using UnityEngine;

public class BossDeathLightning : MonoBehaviour
{  
    private float _timeSinceLastLightning;
    private float _timeUntilNextSpawn;
    private float percentageUsed;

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

    public float rampUpSpeed = 5f;    

    void Update()
    {
        percentageUsed += Time.deltaTime * rampUpSpeed;

        // The factor rises at rampUpSpeed per second and wraps from above 2 back to about −1. At
        // speed 5 that is a 0.6 s cycle: 0.2 s clamped to 0 with no spawns, 0.2 s ramping up, then
        // 0.2 s at the full rate.
        if (percentageUsed > 2)
        {
            percentageUsed -= 3;
        }

        float clampedPercentage = Mathf.Clamp(percentageUsed, 0, 1);


        _timeSinceLastLightning += Time.deltaTime * clampedPercentage;

        if (_timeSinceLastLightning > _timeUntilNextSpawn)
        {
            SpawnLightning();

            _timeSinceLastLightning = 0f;
            _timeUntilNextSpawn = 1f/_avgSpawnsPerSecond;
            _timeUntilNextSpawn += Random.Range(-SpawnSpeedVariation, SpawnSpeedVariation);
        }
    }

    void SpawnLightning()
    {
        // The spawn point lies within 0.2 of the root on x and z and 0.6 to 1.6 above it.
        Vector3 spawnPos = this.transform.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(0.6f, 1.6f), Random.Range(-0.2f, 0.2f));

        GameObject lightning = st.Utils.Instantiate("Prefabs/BattlePrefabs/DeathLightning", spawnPos);
        LightningMover mover = lightning.AddComponent<LightningMover>();

        int arcs = Random.Range(_minArcs, _maxArcs);
        float time = Random.Range(_minTime, _maxTime);

        // The target is built as an offset from the character and is added to this transform's
        // position before the lightning is moved.
        Vector3 targetPos = new Vector3(Random.Range(_minDist, _maxDist), Random.Range(-0.5f, _maxHeight), Random.Range(_minDist, _maxDist));
        if (Random.value > 0.5f)
        {
            targetPos.x *= -1;
        }

        if (Random.value > 0.5f)
        {
            targetPos.z *= -1;
        }

        mover.Move(this.transform.position + targetPos, time, arcs, arcRadius, OnLightningComplete);
    }


    void OnLightningComplete(GameObject Lightning)
    {
        Destroy(Lightning);
    }
}
