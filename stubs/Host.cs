// Stand-in for the host engine's own part (not Unity API): the frame step that Unity runs and the
// asset store behind Resources.Load. A program that plays Unity's part calls these.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        internal static readonly List<Tuple<MonoBehaviour, IEnumerator>> coroutines = new List<Tuple<MonoBehaviour, IEnumerator>>();

        /// <summary>
        /// Stores a GameObject as an asset under path for Resources.Load; it leaves the scene.
        /// </summary>
        public static void AddAsset(string path, GameObject asset)
        {
            assets[path] = asset;
        }

        /// <summary>
        /// Empties the scene and the assets.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            assets.Clear();
            coroutines.Clear();
        }

        /// <summary>
        /// One frame: Start once before the first Update of each running behaviour, then Update,
        /// then one step of every coroutine.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                if (behaviour.started && Runs(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.Item1 == null || !coroutine.Item2.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            if (behaviour == null || !behaviour.enabled)
            {
                return false;
            }
            for (Transform t = behaviour.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeSelf || assets.ContainsValue(t.gameObject))
                {
                    return false;
                }
            }
            return true;
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType()
                .GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null)
                ?.Invoke(behaviour, null);
        }
    }
}
