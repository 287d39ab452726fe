/*
 * Hands out one WaitForSeconds per duration, so repeated waits of the same length reuse one object
 * instead of allocating a new one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cached WaitForSeconds per duration.
/// </summary>
public static class Yielders
{
    static Dictionary<float, WaitForSeconds> waits = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds Get(float seconds)
    {
        WaitForSeconds wait;
        // Keys are exact float values, so 0.5 and 0.50001 get separate entries.
        if (!waits.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            waits.Add(seconds, wait);
        }
        return wait;
    }
}
