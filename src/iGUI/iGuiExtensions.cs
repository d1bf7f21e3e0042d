/*
 * Extension helpers for iGUI elements. They shrink containers and labels to fit their content and
 * convert points between the screen and a container's padded client space. They also walk the
 * parent chain, detach an element from either kind of parent, and set positions with near-zero
 * values snapped to 0.
 */
using System;
using System.Linq;
using UnityEngine;
using IxleNor.Common;

namespace iGUI
{
    public static class iGUIExtensions
    {
        public static void CollapseWidthAndHeight(this iGUIContainer container)
        {
            // Item rects are refreshed first so the bounds reflect the current layout; with no
            // items, the size is left unchanged.
            container.refreshRect();
            Bounds[] itemBounds = container.items
                .Select(item =>
                {
                    var r = item.rect;
                    return new Bounds(r.center, new Vector2(r.width, r.height));
                })
                .ToArray();
            if (itemBounds.Length == 0)
            {
                return;
            }
            var combinedBounds = MathHelper.EncapsulateBounds(itemBounds);
            var r2 = new Rect(combinedBounds.min.x, combinedBounds.min.y, combinedBounds.size.x, combinedBounds.size.y);
            // Margin and padding are added on top of the combined item size, and the container
            // keeps its position: items spanning 100 with margins of 5+5 and padding of 2+2 give a
            // width of 114.
            r2.width += container.margin.left + container.margin.right + container.padding.left + container.padding.right;
            r2.height += container.margin.top + container.margin.bottom + container.padding.top + container.padding.bottom;
            container.setPositionAndSize(new Rect(container.positionAndSize.x, container.positionAndSize.y, r2.width, r2.height));
        }

        public static void CollapseWidth(this iGUILabel label)
        {
            Vector2 size = label.style.CalcSize(label.label);
            label.setWidth(size.x);
        }

        public static void CollapseWidthAndHeight(this iGUILabel label)
        {
            Vector2 size = label.style.CalcSize(label.label);
            label.setWidth(size.x);
            label.setHeight(size.y);
        }

        public static Vector2 PointToClient(this iGUIContainer container, Vector2 screenPoint)
        {
            Rect r = container.getAbsoluteRect();
            float k = container.root.dpiScale;

            // Undoes position, DPI scale and padding in that order: screen (220,140), rect origin
            // (100,100), scale 2 and padding (10,5) give (50,15), and PointToScreen maps it back.
            return new Vector2((screenPoint.x - r.x) / k - container.padding.left, (screenPoint.y - r.y) / k - container.padding.top);
        }

        public static Vector2 PointToScreen(this iGUIContainer container, Vector2 clientPoint)
        {
            Rect r = container.getAbsoluteRect();
            float k = container.root.dpiScale;

            return new Vector2((clientPoint.x + container.padding.left) * k + r.x, (clientPoint.y + container.padding.top) * k + r.y);
        }

        public static iGUIContainer GetParentContainer(this iGUIElement element)
        {
            // Null when the parent is missing or is not an iGUIContainer, such as a scroll view.
            return element.container as iGUIContainer;
        }

        public static iGUIScrollView GetParentScrollView(this iGUIElement element)
        {
            return element.container as iGUIScrollView;
        }

        public static bool IsActuallyPassive(this iGUIElement element)
        {
            // True if the element or any of its ancestors is passive.
            iGUIElement cur = element;
            while (cur != null)
            {
                if (cur.passive)
                {
                    return true;
                }
                cur = cur.container;
            }
            return false;
        }

        public static bool IsMouseOverWithChildren(this iGUIElement element)
        {
            // Walks up from the hovered element, so hovering any descendant also counts.
            iGUIElement cur = iGUIRoot.mouseOverElement;
            while (cur != null)
            {
                if (cur == element)
                {
                    return true;
                }
                cur = cur.container;
            }
            return false;
        }

        public static void RemoveFromParent(this iGUIElement element)
        {
            // Tries a plain container first, then a scroll view; any other parent type throws.
            iGUIContainer container = element.GetParentContainer();
            if (container != null)
            {
                container.removeElement(element);
                return;
            }
            iGUIScrollView scrollView = element.GetParentScrollView();
            if (scrollView != null)
            {
                scrollView.removeElement(element);
                return;
            }
            throw new Exception(string.Format("Unhandled parent type: {0}", element.container.GetType()));
        }

        private static float FixCoordinate(float x)
        {
            // Unlike FixAbsoluteFloatCoordinate, the value is not truncated: 1.5 becomes 0 but 2.5
            // stays 2.5.
            float res = x;
            if (res > -2.0f && res < 2.0f)
            {
                res = 0.0f;
            }
            return res;
        }

        // temporary fix of iGUIElement method
        public static void SetPositionFixed(this iGUIElement element, Vector2 position)
        {
            Vector2 position2 = new Vector2(FixCoordinate(position.x), FixCoordinate(position.y));
            element.setPosition(position2);
        }

        // temporary fix of iGUIElement method
        public static void SetPositionAndSizeFixed(this iGUIElement element, Rect positionAndSize)
        {
            // Width and height are snapped as well, so a size below 2 becomes 0.
            Rect positionAndSize2 = new Rect(FixCoordinate(positionAndSize.x), FixCoordinate(positionAndSize.y), FixCoordinate(positionAndSize.width), FixCoordinate(positionAndSize.height));
            element.setPositionAndSize(positionAndSize2);
        }
    }
}
