/*
 * A Unity property attribute that stores a float range, where the int constructor arguments
 * replace the default range of -60 to 60.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using UnityEngine.Events;
using Object = System.Object;

public class FPD_MinMaxSliderAttribute : PropertyAttribute
{
    public float MinValue = -60;
    public float MaxValue = 60;

    public FPD_MinMaxSliderAttribute(int min, int max)
    {
        MinValue = min;
        MaxValue = max;
    }
}
