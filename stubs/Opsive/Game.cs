// Stand-in for Opsive Ultimate Character Controller's game helpers: ObjectPool, Scheduler.ScheduleFixed,
// GetCachedComponent, and the audio, surface and animation-event types that the abilities hold (those do nothing).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Game
{
    /// <summary>
    /// Return does nothing in this stub, whereas Opsive's pool keeps the object for reuse.
    /// GetCachedComponent looks the component up on each call without caching it. PlayAudioClip and
    /// SpawnEffect play and spawn nothing.
    /// </summary>
    public static class ObjectPool
    {
        static readonly Dictionary<GameObject, GameObject> origins = new Dictionary<GameObject, GameObject>();
        static readonly List<GameObject> pooled = new List<GameObject>();

        static ObjectPool() => Engine.Unloading += () => { origins.Clear(); pooled.Clear(); };

        /// <summary>Reuses a pooled instance of the prefab, or clones it, and activates it under the parent.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var instance = pooled.FirstOrDefault(o => origins[o] == original && o != null);
            if (instance != null)
            {
                pooled.Remove(instance);
                instance.transform.SetParent(parent);
                instance.transform.SetPositionAndRotation(position, rotation);
            }
            else
            {
                instance = UnityEngine.Object.Instantiate(original, position, rotation, parent);
                origins[instance] = original;
            }
            instance.SetActive(true);
            return instance;
        }

        /// <summary>Deactivates a pooled instance for reuse; anything else is destroyed.</summary>
        public static void Destroy(GameObject instance)
        {
            if (!origins.ContainsKey(instance)) { UnityEngine.Object.Destroy(instance); return; }
            instance.SetActive(false);
            pooled.Add(instance);
        }

        public static void Return(object obj) { }
    }

    public class ScheduledEventBase
    {
        internal float time;
        internal Action action;
    }

    /// <summary>Runs scheduled actions at the first fixed update at or after their time.</summary>
    public static class Scheduler
    {
        static readonly List<ScheduledEventBase> events = new List<ScheduledEventBase>();

        static Scheduler()
        {
            Engine.FixedUpdating += () =>
            {
                foreach (var e in events.Where(e => e.time <= Time.time + 1e-5f).ToList())
                {
                    events.Remove(e);
                    e.action();
                }
            };
            Engine.Unloading += events.Clear;
        }

        public static ScheduledEventBase ScheduleFixed(float delay, Action action)
        {
            var e = new ScheduledEventBase { time = Time.time + delay, action = action };
            events.Add(e);
            return e;
        }
    }

    public static class GameObjectExtensions
    {
        public static T GetCachedComponent<T>(this GameObject gameObject) => gameObject.GetComponent<T>();
    }
}

namespace Opsive.UltimateCharacterController.Audio
{
    [Serializable]
    public class AudioClipSet
    {
        public void PlayAudioClip(GameObject gameObject) { }
    }
}

namespace Opsive.UltimateCharacterController.SurfaceSystem
{
    public class SurfaceImpact : UnityEngine.Object { }

    public static class SurfaceManager
    {
        public static void SpawnEffect(RaycastHit hit, SurfaceImpact impact, Vector3 gravityDirection, float timeScale, GameObject originator) { }
    }
}

namespace Opsive.UltimateCharacterController.Utility
{
    [Serializable]
    public class AnimationEventTrigger
    {
        public AnimationEventTrigger(bool useAnimationEvent, float duration) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SnapshotAttribute : Attribute { }
}

namespace Opsive.UltimateCharacterController.Character.MovingPlatforms
{
    /// <summary>Named by the characters' using directives only.</summary>
    public class MovingPlatform : MonoBehaviour { }
}
