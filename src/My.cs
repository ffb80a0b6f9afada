/*
 * Fills a composite format string with args and logs it through Debug.Log.
 */
using UnityEngine;

public class My
{
    public static void log( string text, params object[] args) {
        Debug.Log(string.Format(text, args));
    }

}
