/*
 * Wraps messages in rich-text color tags, which the Unity console draws as green or red text.
 */
using UnityEngine;

/// <summary>
/// Coloured console messages.
/// </summary>
public static class MDebug
{
    public static void LogGreen(string message)
    {
        Debug.Log("<color=green>" + message + "</color>");
    }

    public static void LogRed(string message)
    {
        Debug.Log("<color=red>" + message + "</color>");
    }
}
