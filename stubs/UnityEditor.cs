// Stand-in for Unity's editor API (UnityEditor): not Unity. Only what the project's scripts call.
using UnityEngine;

namespace UnityEditor
{
    public static class PrefabUtility
    {
        /// <summary>
        /// The prefab takes a copy of the GameObject's components and children, keeps its own name
        /// and stays an asset.
        /// </summary>
        public static void ReplacePrefab(GameObject go, Object targetPrefab)
        {
            Object.CopyInto(go, (GameObject)targetPrefab);
        }
    }
}
