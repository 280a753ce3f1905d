/*
 * Holds a static constructor and three private static methods whose bodies are empty, except
 * GetTex, which always returns null.
 */
using UnityEngine;

public class FHierarchyIcons
{
    static FHierarchyIcons()
    {
    }

    private static void EvaluateIcons(int instanceId, Rect selectionRect)
    {
    }

    private static void DrawIcon(string texName, Rect rect)
    {
    }

    private static Texture2D GetTex(string name)
    {
        return null;
    }
}
