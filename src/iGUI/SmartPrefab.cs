/*
 * Pairs a smart object's GUI element with its SmartObjectBase code component; a generic layer
 * creates instances by type name. Create strips the iGUISmartPrefab_ prefix and probes a fixed
 * list of Resources folders for the prefab. It then adds the prefab to the container, picks its T
 * component and calls InitSmartObject before returning the wrapper. A name without the prefix logs
 * an error and yields null.
 */
using System;
using System.Linq;
using UnityEngine;

namespace iGUI
{
    public delegate void SmartObjectEventHandler(SmartObjectBase sender);

    public class SmartPrefab
    {
        protected iGUIElement m_guiElement;
        protected SmartObjectBase m_script;

        protected SmartPrefab(SmartObjectBase script, iGUIElement guiElement)
        {
            this.m_script = script;
            this.m_guiElement = guiElement;
        }

        public SmartObjectBase Script { get { return m_script; } }
        public iGUIElement GuiElement { get { return m_guiElement; } }
    }

    public class SmartPrefab<T> : SmartPrefab where T : SmartObjectBase
    {
        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(SmartPrefab<T>));

        protected SmartPrefab(T script, iGUIElement guiElement)
            : base(script, guiElement)
        {
        }

        /// <summary>
        /// Hides the base property with a typed view; the cast holds because the constructor only
        /// accepts a T.
        /// </summary>
        public new T Script { get { return (T)m_script; } }

        private static T GetComponentInSmartPrefab(iGUIElement element)
        {
            IxleNor.Debug.Assert(element != null, "element is null");
            T[] components = element.GetComponents<T>();
            // With two T components, the first is destroyed and the second kept; with none, or
            // with more than two, a warning is logged and null is returned.
            if (components.Length == 2)
            {
                UnityEngine.Object.Destroy(components[0]);
                return components[1];
            }
            if (components.Length == 1)
            {
                return components[0];
            }
            LOG.Warn("Unexpected behavior - no smart prefab code component");
            return null;
        }

        public static SmartPrefab<T> Create(iGUIContainer container, string nameOfTypeToLoadPrefab)
        {
            IxleNor.Debug.Assert(container != null, "container is null");
            if (nameOfTypeToLoadPrefab.Contains("iGUISmartPrefab_"))
            {
                string smartPrefabFullName = GetSmartPrefabFullName(nameOfTypeToLoadPrefab);
                iGUIElement element = container.addSmartObject(smartPrefabFullName);
                T script = GetComponentInSmartPrefab(element);
                script.InitSmartObject();
                return new SmartPrefab<T>(script, element);
            }
            else
            {
                LOG.Error(nameOfTypeToLoadPrefab + " is not smart prefab (must begin with iGUISmartPrefab_)");
                return null;
            }
        }

        public static SmartPrefab<T> Create(iGUIContainer container)
        {
            // Uses the class name of T, so T itself must be named with the iGUISmartPrefab_
            // prefix.
            return Create(container, typeof(T).Name);
        }

        /// <summary>
        /// Follows the same steps as the container overload, for a scroll view parent.
        /// </summary>
        public static SmartPrefab<T> Create(iGUIScrollView container)
        {
            IxleNor.Debug.Assert(container != null, "container is null");
            string nameOfTypeToLoadPrefab = typeof(T).Name;
            if (nameOfTypeToLoadPrefab.Contains("iGUISmartPrefab_"))
            {
                string smartPrefabFullName = GetSmartPrefabFullName(nameOfTypeToLoadPrefab);
                iGUIElement element = container.addSmartObject(smartPrefabFullName);
                T script = GetComponentInSmartPrefab(element);
                script.InitSmartObject();
                return new SmartPrefab<T>(script, element);
            }
            else
            {
                LOG.Error(typeof(T) + " is not smart prefab (must begin with iGUISmartPrefab_)");
                return null;
            }
        }

        public static SmartPrefab<T> CreateReferenceFromElement(iGUIElement element)
        {
            // Wraps an existing element without calling InitSmartObject.
            T script = GetComponentInSmartPrefab(element);
            if (script != null)
            {
                return new SmartPrefab<T>(script, element);
            }
            else
            {
                LOG.Error("Specified element is not smart prefab");
                return null;
            }
        }

        public static string GetSmartPrefabFullName(string typeName)
        {
            // Replace removes every occurrence of the prefix: iGUISmartPrefab_Foo becomes Foo and,
            // if found under _Misc, the result is _Misc/Foo.
            string smartPrefabName = typeName.Replace("iGUISmartPrefab_", string.Empty);
            string subfolderName = FindSmartPrefabFolder(smartPrefabName);
            return subfolderName + "/" + smartPrefabName;
        }

        private static string FindSmartPrefabFolder(string smartPrefabName)
        {
            string[] foldersOfSmartPrefabs = { "_Buttons", "_BuyMoney", "_Catch", "_FishingGame", "_InGame", "_Lake", "_ManagementScreen", 
                                  "_Map", "_Messages", "_Misc", "_OtherPopups", "_Quests", "_Record", "_ShopAndInvetory", "_Sponsors", "_GlobalTournaments" };
            // Each folder costs a Resources.Load of SmartObjects/<folder>/<name>Prefab, and the
            // first hit in array order wins. A miss in every folder returns an empty string,
            // giving a path of just /<name>.
            foreach (string folderName in foldersOfSmartPrefabs)
            {
                UnityEngine.Object prefab = Resources.Load("SmartObjects/" + folderName
                    + "/" + smartPrefabName + "Prefab");
                if (prefab != null)
                {
                    return folderName;
                }
            }
            LOG.Error("Unable to find folder for smart prefab with name " + smartPrefabName + "Prefab");
            return string.Empty;
        }
    }
}
