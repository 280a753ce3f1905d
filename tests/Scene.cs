/*
 * Test helpers that drive Program: they load a scene, run commands, find objects and read status.
 * Near compares vectors within a tolerance.
 */
using System.Linq;
using Opsive.UltimateCharacterController.Character;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the Player's commands on a freshly loaded scene.</summary>
public static class Scene
{
    public static void Load(string name) => Program.Start(name);

    /// <summary>Runs the commands; returns the last line printed.</summary>
    public static string Run(params string[] commands) => commands.Select(Program.Run).LastOrDefault(o => o != null);

    public static GameObject Find(string path) => Program.Find(path);

    public static UltimateCharacterLocomotion Hero => Find("Renlatia").GetComponent<UltimateCharacterLocomotion>();

    public static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, got {actual}");

    /// <summary>
    /// Takes the first space-separated status word starting with "ui=" and returns the text after
    /// it. It throws if there is none.
    /// </summary>
    public static string Ui => Program.Status().Split(' ').First(w => w.StartsWith("ui=")).Substring(3);
}
