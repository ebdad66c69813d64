/*
 * Static helpers forward user properties and events to FirebaseAnalytics and catch any exception,
 * logging only its message, so an analytics failure never reaches the caller.
 */
using System;
using Firebase.Analytics;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static void SetUserProperty(string name, string property)
    {
        try
        {
            FirebaseAnalytics.SetUserProperty(
                name,
                property);
        }
        catch (Exception e)
        {
            Debug.Log("Error: " + e.Message);
        }
    }

    /// <summary>
    /// Callers may pass no parameters, which gives an empty array.
    /// </summary>
    public static void LogEvent(string name, params Parameter[] parameters)
    {
        try
        {
            FirebaseAnalytics.LogEvent(
                name,
                parameters);
        }
        catch (Exception e)
        {
            Debug.Log("Error: " + e.Message);
        }
    }
}
