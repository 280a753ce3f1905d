/*
 * Joins all arguments with single spaces into one Unity debug line, so Log("a", 3) prints "a 3";
 * it needs at least one argument.
 */
using System;

public static class Console
{
    public static void Log (params object[] args)
    {
        string text = Convert.ToString(args[0]);

        for (int i = 1; i < args.Length; i++)
        {
            text += " ";
            text += Convert.ToString(args[i]);
        }

        UnityEngine.Debug.Log(text);
    }
}
