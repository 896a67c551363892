/*
 * Throws a test exception from a coroutine once the configured delay in seconds has passed after
 * Start.
 */
using System;
using System.Collections;
using UnityEngine;

public class ForceException : MonoBehaviour
{
    public float delay;

    private void Start()
    {
        StartCoroutine(Crash());
    }

    IEnumerator Crash()
    {
        yield return new WaitForSeconds(delay);
        throw new Exception("test exception");
    }
}
