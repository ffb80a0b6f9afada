using UnityEngine;

public class DebugLog
{
    /// <summary>
    /// text goes through string.Format, so a stray brace in it throws FormatException.
    /// </summary>
    public static void Log( string text, params object[] args) {
        Debug.Log(string.Format(text, args));
    }

}
