using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

#if UNITY_EDITOR
using UnityEditorInternal;
#endif

public class FPD_LayersAttribute : PropertyAttribute
{
    public FPD_LayersAttribute()
    {
    }
}
