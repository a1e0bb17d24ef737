/*
 * Writes messages to the Unity log behind a bracketed tag, for example "[Store] ready".
 */
using UnityEngine;

public static class Logger
{
    public static void Log(string message, string tag)
    {
        Debug.Log(string.Format("[{0}] {1}", tag, message));
    }

    public static void LogError(string message, string tag)
    {
        Debug.LogError(string.Format("[{0}] {1}", tag, message));
    }
}
