using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the Player's commands on a freshly loaded scene.</summary>
public static class Scene
{
    public static void Load(string name) => Program.Start(name);

    public static string Run(params string[] commands) => commands.Select(Program.Run).LastOrDefault(o => o != null);

    public static void Frames(int n) => Program.Run("frames " + n);

    public static GameObject Find(string path) => Program.Find(path);

    public static T Get<T>(string path) => Find(path).GetComponent<T>();
}
