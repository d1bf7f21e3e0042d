using UnityEngine;
using iGUI;
using System;

/// <summary>
/// Placeholder that instantiates its prototype smart object as a child.
/// </summary>
public class iGUISmartObjectHolder : iGUICustomContainer
{
    private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(iGUISmartObjectHolder));

    public iGUISmartObject smartObjectPrototype;
    public bool instantiateAtRuntime = true;

    private iGUIElement m_smartObjectInstance;
    private bool m_initialized;

    public void Start()
    {
        Init();
    }

    /// <summary>
    /// Creates at most once, and only when instantiateAtRuntime is set.
    /// </summary>
    private void Init()
    {
        if (!m_initialized)
        {
            if (instantiateAtRuntime)
            {
                CreateInstance(true);
            }
            m_initialized = true;
        }
    }

    /// <summary>
    /// When instantiateAtRuntime is false this can return null, since Init will not create.
    /// </summary>
    public iGUIElement GetInstance()
    {
        if (m_smartObjectInstance == null)
        {
            Init();
        }
        return m_smartObjectInstance;
    }

    public void DestroyInstance()
    {
        if (m_smartObjectInstance != null)
        {
            LOG.Debug("Destroyed instance in " + gameObject.name);
            // Destroyed immediately so a following CreateInstance does not find the old child.
            DestroyImmediate(m_smartObjectInstance.gameObject);
            m_smartObjectInstance = null;
        }
    }

    public void CreateInstance(bool runtime)
    {
        if (m_smartObjectInstance == null && smartObjectPrototype != null)
        {
            // A child of the prototype's type is adopted instead of creating a second copy.
            iGUISmartObject childObject = GetComponentInChildren<iGUISmartObject>();
            if (childObject != null && childObject.GetType() == smartObjectPrototype.GetType())
            {
                LOG.Debug("Already created");
                m_smartObjectInstance = childObject.GetComponent<iGUIElement>();
                return;
            }
            string holderName = smartObjectPrototype.name.Replace("Prefab", string.Empty);
            LOG.Debug("Creating " + holderName);
            iGUISmartObject smartObjectInstance = InstantiateSmartObject(smartObjectPrototype, runtime);
            m_smartObjectInstance = smartObjectInstance.GetComponent<iGUIElement>();
            if (m_smartObjectInstance == null)
            {
                m_smartObjectInstance = smartObjectInstance.GetComponent<iGUIContainer>();
            }
            if (m_smartObjectInstance == null)
            {
                LOG.Error("Smart object prototype must have iGUIElement or iGUIContainer (or derived component)");
                return;
            }
            // Parenting before refreshRect makes the holder lay out the new child.
            m_smartObjectInstance.transform.parent = transform;
            refreshRect();
            m_smartObjectInstance.gameObject.name = holderName + "_SmartPrefab";
            gameObject.name = holderName + "_Placeholder";
            // Nested holders inside the new instance are initialised now rather than waiting for
            // their own Start.
            if (runtime)
            {
                iGUISmartObjectHolder[] componentsInChildren = m_smartObjectInstance.GetComponentsInChildren<iGUISmartObjectHolder>();
                foreach (var component in componentsInChildren)
                {
                    if (component != this)
                    {
                        component.Init();
                    }
                }
            }
        }
    }

    static private iGUISmartObject InstantiateSmartObject(iGUISmartObject prototype, bool runtime)
    {
        var gm = Instantiate(prototype.gameObject) as GameObject;
        return gm.GetComponent<iGUISmartObject>();
    }

    public void SaveInstanceToPrefab()
    {
#if UNITY_EDITOR
        UnityEditor.PrefabUtility.ReplacePrefab(m_smartObjectInstance.gameObject, smartObjectPrototype.gameObject);
#endif
    }
}
