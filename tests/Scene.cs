using iGUI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene and Unity's first values of the statics it touches.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
        GUI.color = Color.white;
        UnityEngine.Debug.isDebugBuild = true;
        iGUIRoot.mouseOverElement = null;
    }

    protected static T Add<T>(Component parent, float x = 0, float y = 0, float width = 0, float height = 0) where T : iGUIElement
    {
        var gameObject = new GameObject(typeof(T).Name);
        gameObject.transform.parent = parent != null ? parent.transform : null;
        T element = gameObject.AddComponent<T>();
        element.positionAndSize = new Rect(x, y, width, height);
        return element;
    }
}
