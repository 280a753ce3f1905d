/*
 * A Unity property attribute that stores one label width, converted from the int constructor
 * argument to a float.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using UnityEngine.Events;
using Object = System.Object;

public class FPD_WidthAttribute : PropertyAttribute
{
    public float LabelWidth;

    public FPD_WidthAttribute(int labelWidth)
    {
        LabelWidth = labelWidth;
    }
}
