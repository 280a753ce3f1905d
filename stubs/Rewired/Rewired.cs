// Stand-in for Rewired: players by name, actions by id and name, buttons, long press and axes, and map
// categories switched on and off (an action in a category that is off reads as released). The host presses actions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Input comes only from the values the host sets with SetAction, sampled by each player's Tick
    /// when a frame starts, rather than from devices. GetAxis returns the set value as it is,
    /// without the dead zones or sensitivity that Rewired's input behaviors apply.
    /// </summary>
    public static class ReInput
    {
        internal class Action { public int id, category; public string name; }
        internal static readonly List<Action> actions = new List<Action>();
        static readonly List<Player> all = new List<Player>();
        public static PlayerHelper players { get; } = new PlayerHelper();
        internal const float LongPressTime = 1f;

        static ReInput()
        {
            Engine.FrameStarting += () => all.ForEach(p => p.Tick());
            Engine.Unloading += () => { actions.Clear(); all.Clear(); };
        }

        /// <summary>Host call: declares an action in a map category.</summary>
        public static void AddAction(int id, string name, int category) => actions.Add(new Action { id = id, name = name, category = category });

        /// <summary>Host call: declares a player; maps of the given categories start enabled.</summary>
        public static Player AddPlayer(string name, params int[] enabledCategories)
        {
            var player = new Player(name);
            foreach (var c in enabledCategories) player.controllers.maps.SetMapsEnabled(true, c);
            all.Add(player);
            return player;
        }

        internal static Action Find(string name) => actions.FirstOrDefault(a => a.name == name);
        internal static Player GetPlayer(Func<Player, bool> match) => all.FirstOrDefault(match);
    }

    public class PlayerHelper
    {
        public Player GetPlayer(string name) => ReInput.GetPlayer(p => p.name == name);
    }

    public class Player
    {
        readonly Dictionary<int, float> raw = new Dictionary<int, float>();
        readonly HashSet<int> pressed = new HashSet<int>(), wasPressed = new HashSet<int>();
        readonly Dictionary<int, float> heldSince = new Dictionary<int, float>();
        public string name { get; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        internal Player(string name) { this.name = name; }

        /// <summary>Host call: holds an action at a value (1 or 0 for buttons) until set again.</summary>
        public void SetAction(string action, float value)
        {
            var a = ReInput.Find(action) ?? throw new ArgumentException("unknown action " + action);
            raw[a.id] = value;
        }

        internal void Tick()
        {
            wasPressed.Clear();
            wasPressed.UnionWith(pressed);
            pressed.Clear();
            foreach (var a in ReInput.actions)
                if (raw.TryGetValue(a.id, out var v) && v != 0 && Enabled(a.id)) pressed.Add(a.id);
            foreach (var a in pressed) if (!wasPressed.Contains(a)) heldSince[a] = Time.unscaledTime;
        }

        bool Enabled(int action)
        {
            var a = ReInput.actions.FirstOrDefault(x => x.id == action);
            return a != null && controllers.maps.enabled.Contains(a.category);
        }

        static int Id(string action) => ReInput.Find(action)?.id ?? -1;

        public bool GetButton(int action) => pressed.Contains(action) && Enabled(action);
        public bool GetButtonDown(int action) => GetButton(action) && !wasPressed.Contains(action);
        public bool GetButtonUp(int action) => wasPressed.Contains(action) && !GetButton(action);
        public bool GetButtonLongPress(int action) => GetButtonTimedPress(action, ReInput.LongPressTime);
        internal bool GetButtonTimedPress(int action, float time) => GetButton(action) && Time.unscaledTime - heldSince[action] >= time - 1e-4f;
        public float GetAxis(int action) => Enabled(action) && raw.TryGetValue(action, out var v) ? v : 0;

        public bool GetButton(string action) => GetButton(Id(action));
        public bool GetButtonDown(string action) => GetButtonDown(Id(action));
        public bool GetButtonUp(string action) => GetButtonUp(Id(action));
        public float GetAxis(string action) => GetAxis(Id(action));
    }

    public class ControllerHelper
    {
        public MapHelper maps { get; } = new MapHelper();
    }

    public class MapHelper
    {
        internal readonly HashSet<int> enabled = new HashSet<int>();
        public void SetMapsEnabled(bool state, int categoryId)
        {
            if (state) enabled.Add(categoryId); else enabled.Remove(categoryId);
        }
    }

    public interface IControllerTemplate { }
    public interface IControllerTemplateAxis { }
}

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionIdFieldInfo : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PlayerIdFieldInfo : Attribute
    {
        public string friendlyName;
    }
}
