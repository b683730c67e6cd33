/*
 * Spins a shield object at random per-axis speeds and can fade it out and destroy it. The fade
 * advances by the last delta given to ManualUpdate, so it keeps pace with whatever clock drives
 * the rotation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GuardShieldLogic : MonoBehaviour
{
    float xSpeed;
    float ySpeed;
    float zSpeed;

    float deltaT;

    public void FadeAwayShield()
    {
        StartCoroutine(FadeCoroutine());
    }

    // Use this for initialization
    void Start()
    {
        // Integer Random.Range excludes its upper bound, so each axis turns at a whole-number rate
        // from -90 to 89 degrees per second.
        xSpeed = UnityEngine.Random.Range(-90, 90);
        ySpeed = UnityEngine.Random.Range(-90, 90);
        zSpeed = UnityEngine.Random.Range(-90, 90);
    }

    // Update is called once per frame
    void Update()
    {
        ManualUpdate(Time.deltaTime);
    }

    public void ManualUpdate(float deltaT)
    {
        // Stored so FadeCoroutine can use the same time step.
        this.deltaT = deltaT;
        transform.Rotate(xSpeed * deltaT, ySpeed * deltaT, zSpeed * deltaT);
    }

    /// <summary>
    /// Lowers alpha from 1 to 0 over 0.5 seconds of ManualUpdate time, then destroys the object.
    /// </summary>
    IEnumerator FadeCoroutine()
    {
        Color startColor = GetComponent<Renderer>().material.color;
        float time = 0;
        float totalTime = 0.5f;
        while(time < totalTime)
        {
            time += deltaT;
            float alpha = 1f - time / totalTime;
            Color col = startColor;
            col.a = alpha;
            GetComponent<Renderer>().material.color = col;
            yield return null;
        }
        UnityEngine.Object.Destroy(gameObject);
    }
}
