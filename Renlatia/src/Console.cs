using System;

public static class Console
{
    /// <summary>
    /// Joins the arguments with spaces into one Unity log line, e.g. ("hp", 3) logs "hp 3".
    /// </summary>
    public static void Log (params object[] a)
    {
        string text = Convert.ToString(a[0]);

        for (int i = 1; i < a.Length; i++)
        {
            text += " ";
            text += Convert.ToString(a[i]);
        }

        UnityEngine.Debug.Log(text);
    }
}
