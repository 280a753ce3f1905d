using System;

public static class Console
{
    /// <summary>
    /// Joins the arguments with spaces into one Unity log line, e.g. ("hp", 3) logs "hp 3".
    /// </summary>
    public static void Log (params object[] a)
    {
        string text = a[0].ToString();

        for (int i = 1; i < a.Length; i++)
        {
            text += " ";
            text += a[i].ToString();
        }

        UnityEngine.Debug.Log(text);
    }
}
