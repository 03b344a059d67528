/*
 * Wraps messages in rich-text color tags for green and yellow, and sends every variant through the
 * single private Log method.
 */
using UnityEngine;

public static class MyDebug
{
    private static void Log(object message)
    {
    }

    public static void LogWhite(object message)
    {
        Log(message);
    }

    public static void LogGreen(object message)
    {
        // String concatenation calls the message's ToString; a null message leaves empty text
        // between the tags.
        Log("<color=green>" + message + "</color>");
    }

    public static void LogYellow(object message)
    {
        Log("<color=yellow>" + message + "</color>");
    }
}
