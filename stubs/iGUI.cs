// Replacement for the iGUI library (namespace iGUI): not iGUI. Written from the project's calls,
// only the members that they use. Elements sit on GameObjects; an element's container is the
// element on its transform's parent. Positions are in units inside the container's padding, and
// screen rects are those units times the root's dpiScale.
using System.Linq;
using UnityEngine;

namespace iGUI
{
    public delegate void iGUIEventCallback(iGUIElement caller);

    public class iGUIElement : MonoBehaviour
    {
        public string variableName;
        public bool passive;
        public Rect positionAndSize;

        /// <summary>
        /// The screen rect that the last refreshRect laid out.
        /// </summary>
        public Rect rect { get; internal set; }

        public Vector2 center { get { return rect.center; } }
        public Rect containerRect { get { return container != null ? container.rect : new Rect(); } }

        public iGUIElement container
        {
            get { return transform.parent != null ? transform.parent.GetComponent<iGUIElement>() : null; }
        }

        public iGUIRoot root
        {
            get
            {
                for (iGUIElement element = this; element != null; element = element.container)
                {
                    if (element is iGUIRoot result)
                    {
                        return result;
                    }
                }
                return null;
            }
        }

        public Rect getAbsoluteRect()
        {
            float k = root != null ? root.dpiScale : 1;
            Rect r = positionAndSize;
            if (container == null)
            {
                return new Rect(r.x * k, r.y * k, r.width * k, r.height * k);
            }
            Rect origin = container.getAbsoluteRect();
            RectOffset padding = container is iGUIContainer parent ? parent.padding : new RectOffset();
            return new Rect(origin.x + (padding.left + r.x) * k, origin.y + (padding.top + r.y) * k, r.width * k, r.height * k);
        }

        public void setPosition(Vector2 position)
        {
            positionAndSize.x = position.x;
            positionAndSize.y = position.y;
        }

        public void setPositionAndSize(Rect value) { positionAndSize = value; }
        public void setWidth(float width) { positionAndSize.width = width; }
        public void setHeight(float height) { positionAndSize.height = height; }
        public void setEnabled(bool value) { enabled = value; }

        internal void LayOut()
        {
            foreach (iGUIElement element in GetComponentsInChildren<iGUIElement>(true))
            {
                element.rect = element.getAbsoluteRect();
            }
        }

        internal void Remove(iGUIElement element)
        {
            element.transform.parent = null;
        }

        /// <summary>
        /// Instantiates the asset "SmartObjects/" + name + "Prefab" as a child; null if none.
        /// </summary>
        internal iGUIElement AddSmartObject(string name)
        {
            Object prefab = Resources.Load("SmartObjects/" + name + "Prefab");
            if (prefab == null)
            {
                return null;
            }
            var instance = (GameObject)Object.Instantiate(prefab);
            instance.transform.parent = transform;
            LayOut();
            return instance.GetComponent<iGUIElement>();
        }
    }

    public class iGUIContainer : iGUIElement
    {
        public RectOffset margin = new RectOffset();
        public RectOffset padding = new RectOffset();

        public iGUIElement[] items
        {
            get { return transform.children.Select(c => c.GetComponent<iGUIElement>()).Where(e => e != null).ToArray(); }
        }

        public void refreshRect() { LayOut(); }
        public void removeElement(iGUIElement element) { Remove(element); }
        public iGUIElement addSmartObject(string name) { return AddSmartObject(name); }
    }

    public class iGUIScrollView : iGUIElement
    {
        public void removeElement(iGUIElement element) { Remove(element); }
        public iGUIElement addSmartObject(string name) { return AddSmartObject(name); }
    }

    public class iGUICustomContainer : iGUIContainer
    {
    }

    public class iGUIRoot : iGUIContainer
    {
        public float dpiScale = 1;

        /// <summary>
        /// The element under the mouse, set by the host's input.
        /// </summary>
        public static iGUIElement mouseOverElement;
    }

    public class iGUISmartObject : iGUIContainer
    {
        /// <summary>
        /// The smart object's script on the same GameObject.
        /// </summary>
        public MonoBehaviour codeComponent;
    }

    public class iGUILabel : iGUIElement
    {
        public GUIContent label = new GUIContent();
        public GUIStyle style = new GUIStyle();
        public Color labelColor = Color.white;
    }

    public class iGUIButton : iGUIElement
    {
        public GUIContent label = new GUIContent();
        public iGUIEventCallback clickCallback;
    }

    public class iGUIImage : iGUIElement
    {
        public iGUIEventCallback clickCallback;
    }
}
