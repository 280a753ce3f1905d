// Stand-in for Opsive Ultimate Character Controller's EventHandler: global and per-object events with 0 to 3 arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Events
{
    /// <summary>
    /// Per-object events here register, unregister and run with at most one argument. Opsive's
    /// EventHandler also has per-object overloads for two and three.
    /// </summary>
    public static class EventHandler
    {
        static readonly object global = new object();
        static readonly Dictionary<(object, string), List<Delegate>> handlers = new Dictionary<(object, string), List<Delegate>>();

        static EventHandler() => Engine.Unloading += handlers.Clear;

        static void Register(object obj, string name, Delegate handler)
        {
            if (!handlers.TryGetValue((obj, name), out var list)) handlers[(obj, name)] = list = new List<Delegate>();
            list.Add(handler);
        }

        static void Unregister(object obj, string name, Delegate handler)
        {
            if (handlers.TryGetValue((obj, name), out var list)) list.Remove(handler);
        }

        static IEnumerable<T> Get<T>(object obj, string name) where T : Delegate =>
            handlers.TryGetValue((obj, name), out var list) ? list.OfType<T>().ToList() : Enumerable.Empty<T>();

        public static void RegisterEvent(string name, Action handler) => Register(global, name, handler);
        public static void RegisterEvent<T1>(string name, Action<T1> handler) => Register(global, name, handler);
        public static void RegisterEvent<T1, T2>(string name, Action<T1, T2> handler) => Register(global, name, handler);
        public static void RegisterEvent<T1, T2, T3>(string name, Action<T1, T2, T3> handler) => Register(global, name, handler);
        public static void RegisterEvent(object obj, string name, Action handler) => Register(obj, name, handler);
        public static void RegisterEvent<T1>(object obj, string name, Action<T1> handler) => Register(obj, name, handler);

        public static void UnregisterEvent(string name, Action handler) => Unregister(global, name, handler);
        public static void UnregisterEvent<T1>(string name, Action<T1> handler) => Unregister(global, name, handler);
        public static void UnregisterEvent<T1, T2>(string name, Action<T1, T2> handler) => Unregister(global, name, handler);
        public static void UnregisterEvent<T1, T2, T3>(string name, Action<T1, T2, T3> handler) => Unregister(global, name, handler);
        public static void UnregisterEvent(object obj, string name, Action handler) => Unregister(obj, name, handler);
        public static void UnregisterEvent<T1>(object obj, string name, Action<T1> handler) => Unregister(obj, name, handler);

        public static void ExecuteEvent(string name) { foreach (var h in Get<Action>(global, name)) h(); }
        public static void ExecuteEvent<T1>(string name, T1 a) { foreach (var h in Get<Action<T1>>(global, name)) h(a); }
        public static void ExecuteEvent<T1, T2>(string name, T1 a, T2 b) { foreach (var h in Get<Action<T1, T2>>(global, name)) h(a, b); }
        public static void ExecuteEvent<T1, T2, T3>(string name, T1 a, T2 b, T3 c) { foreach (var h in Get<Action<T1, T2, T3>>(global, name)) h(a, b, c); }
        public static void ExecuteEvent(object obj, string name) { foreach (var h in Get<Action>(obj, name)) h(); }
        public static void ExecuteEvent<T1>(object obj, string name, T1 a) { foreach (var h in Get<Action<T1>>(obj, name)) h(a); }
    }
}
