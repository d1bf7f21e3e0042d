/*
 * Base class for a smart object's code component. On first start it binds the object's child GUI
 * elements to matching public fields, then runs the Init hook and starts InitCoroutine. Because
 * InitSmartObject is guarded, an explicit early call and Unity's Start together still do the work
 * only once.
 */
using iGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public abstract class SmartObjectBase : MonoBehaviour
{
    private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(SmartObjectBase));
    private bool m_initialized;

    public void Start()
    {
        InitSmartObject();
    }

    public void InitSmartObject()
    {
        if (m_initialized)
        {
            return;
        }
        m_initialized = true;

        // Fields are bound before Init so that overrides can use them.
        InitVariables();
        Init();
        StartCoroutine(InitCoroutine());
    }

    private void InitVariables()
    {
        iGUISmartObject smartObjectRoot = GetComponent<iGUISmartObject>();

        // Inactive children are included, and elements are grouped by variableName so that
        // duplicates can be detected.
        iGUIElement[] elementsInSmartObject = smartObjectRoot.GetComponentsInChildren<iGUIElement>(true);
        var smartObjectElements = elementsInSmartObject.ToLookup(x => x.variableName);

        FieldInfo[] fields = smartObjectRoot.codeComponent.GetType().GetFields();
        foreach (FieldInfo field in fields)
        {
            // A field is set only when exactly one element has its name and that element's type
            // equals the field type exactly, so an element of a subclass is rejected.
            if (iGUISmartObjectHelper.IsFieldForVariable(field))
            {
                if (smartObjectElements.Contains(field.Name))
                {
                    iGUIElement[] elements = smartObjectElements[field.Name].ToArray();
                    if (elements.Length != 1)
                    {
                        LOG.Error(string.Format("Error in SmartPrefab object: {0} type: {1}.\nMultiple elements for variable: {2}", 
                            name, smartObjectRoot.GetType().ToString(), field.Name));
                        continue;
                    }
                    iGUIElement element = elements[0];
                    if (element.GetType() != field.FieldType)
                    {
                        LOG.Error(string.Format("Error in SmartPrefab object: {0} type: {1}.\nVariable type and element type are not equal. Variable: {2}, variable type: {3}, element type: {4}",
                            name, smartObjectRoot.GetType().ToString(), field.Name, field.FieldType.ToString(), element.GetType().ToString()));
                        continue;
                    }
                    field.SetValue(smartObjectRoot.codeComponent, element);
                }
            }
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual IEnumerator InitCoroutine()
    {
        //do nothing
        yield return null;
    }
}
