/*
 * Attaches a component to a button's or image's GameObject; the component receives its click
 * callback and forwards it to a replaceable set of handlers. After a forwarded click, further
 * clicks are dropped until Update has counted down FRAMES_TO_SKIP frames. Each Wrap call adds a
 * new component and a new subscription, so wrapping one button twice gives two independent
 * wrappers.
 */
using System;
using iGUI;
using log4net;
using UnityEngine;

public class iGUIButtonActionWrapper : MonoBehaviour
{
    private static readonly ILog LOG = LogManager.GetLogger(typeof(iGUIButtonActionWrapper));
    private static int FRAMES_TO_SKIP = 5;

    /// <summary>
    /// Typed as object so that it can hold either a button or an image.
    /// </summary>
    private object m_button;
    private int m_justClicked;

    event Action<iGUIElement> ButtonClicked;

    private void Update()
    {
        // Counts down by one per frame and stops at 0; OnButtonClick forwards a click only at 0.
        if (m_justClicked > 0)
        {
            --m_justClicked;
        }
    }

    private static iGUIButtonActionWrapper CreateInstance(GameObject gameObject)
    {
        return gameObject.AddComponent<iGUIButtonActionWrapper>();
    }

    public static iGUIButtonActionWrapper WrapButtonClickCallback(iGUIImage image, Action<iGUIElement> action)
    {
        var instance = WrapButtonClickCallback(image);
        instance.ButtonClicked += action;
        return instance;
    }

    public static iGUIButtonActionWrapper WrapButtonClickCallback(iGUIButton button, Action<iGUIElement> action)
    {
        var instance = WrapButtonClickCallback(button);
        instance.ButtonClicked += action;
        return instance;
    }

    public static iGUIButtonActionWrapper WrapButtonClickCallback(iGUIButton button)
    {
        LOG.DebugFormat("WrapButtonClickCallback, button title {0}", button.label != null && button.label.text != null ? button.label.text : "empty");
        iGUIButtonActionWrapper instance = CreateInstance(button.gameObject);
        instance.m_justClicked = 0;
        instance.m_button = button;
        button.clickCallback += instance.OnButtonClick;
        return instance;
    }

    public static iGUIButtonActionWrapper WrapButtonClickCallback(iGUIImage button)
    {
        LOG.DebugFormat("WrapButtonClickCallback, image");
        iGUIButtonActionWrapper instance = CreateInstance(button.gameObject);
        instance.m_justClicked = 0;
        instance.m_button = button;
        button.clickCallback += instance.OnButtonClick;
        return instance;
    }

    public void ResetClickCallback()
    {
        ButtonClicked = null;
    }

    public void SetClickCallback(Action callback)
    {
        // Replaces all handlers, and the parameterless callback discards the clicked element.
        ButtonClicked = obj => callback();
    }

    public void SetClickCallback(iGUIEventCallback callback)
    {
        ButtonClicked = callback.Invoke;
    }

    public void SetClickCallback(Action<iGUIElement> callback)
    {
        ButtonClicked = callback;
    }

    public void AddClickCallback(Action callback)
    {
        ButtonClicked += obj => callback();
    }

    public void AddClickCallback(Action<iGUIElement> callback)
    {
        ButtonClicked += callback;
    }

    public void AddClickCallback(iGUIEventCallback callback)
    {
        ButtonClicked += callback.Invoke;
    }

    private void OnButtonClick(iGUIElement caller)
    {
        // Unity's overloaded equality reports a destroyed component as null; this check only logs,
        // and the check below stops forwarding.
        if (this == null)
        {
            LOG.WarnFormat("IGuiButtonWrapper is null");
        }
        if (m_justClicked == 0)
        {
            if (ButtonClicked != null && this != null)
            {
                ButtonClicked(caller);
                // The skip window starts only when handlers ran, so clicks with no handlers are
                // never suppressed.
                m_justClicked = FRAMES_TO_SKIP;
            }
        }
        else
        {
            LOG.WarnFormat("Repeted in one frame update button click " + m_justClicked);
        }
    }
}
