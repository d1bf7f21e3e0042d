/*
 * Lays out a row or column of equally sized rectangles around a gizmo element's center, and keeps
 * a nested stack of GUI tint colors. Every layout overload funnels into the six-argument
 * GetPositionFromGizmo, which snaps each coordinate with FixAbsoluteFloatCoordinate.
 * BeginWithColor and EndWithColor must be called in matched pairs, and all callers share one
 * static stack.
 */
using iGUI;
using System.Collections.Generic;
using UnityEngine;

public static class GUIHelper
{
    private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(GUIHelper));
    
    static Stack<Color> prevColors = new Stack<Color>();


    public static Rect GetPositionFromGizmo(iGUIElement a_gizmo, iGUIElement a_targetElement)
    {
        // A single rectangle of the target's size, centered on the gizmo, because count is 1 and
        // there is no gap.
        return GetPositionFromGizmo(a_gizmo, a_targetElement, 1, 0, true)[0];
    }

	public static int FixAbsoluteFloatCoordinate(float x)
	{
		// Truncates toward zero, so any x strictly between -2 and 2 becomes 0: 1.9 gives 1 and
		// then 0, while 2.3 gives 2.
		int res = (int)x;
		if (res > -2 && res < 2)
		{
			res = 0;
		}
		return res;
	}

	public static Rect[] GetPositionFromGizmo(iGUIElement a_gizmo,
        iGUIElement a_targetElement, int count, float distanceBetweenButtons,
        bool horizontal, bool alignCenter)
    {
        Vector2 relativeCenter = a_gizmo.center - new Vector2(a_gizmo.containerRect.x, a_gizmo.containerRect.y);
        Rect[] rects = new Rect[count];

        float targetLeft, targetTop, incrementHorizontal, incrementVertical;
        float resultWidth = a_targetElement.positionAndSize.width;
        float resultHeight = a_targetElement.positionAndSize.height;

        if (horizontal)
        {
            // Total span of the row: 3 items 40 wide with a gap of 10 span 140, so a center x of
            // 200 starts the row at 130 and steps by 50 to 180 and 230.
            float fullWidth = count * resultWidth + distanceBetweenButtons * (count - 1);

            // Without centering, the run starts at 0 on the main axis, and the cross axis stays
            // centered on the gizmo.
            targetLeft = alignCenter ? relativeCenter.x - fullWidth / 2 : 0;
            targetTop = relativeCenter.y - resultHeight / 2;

            incrementHorizontal = resultWidth + distanceBetweenButtons;
            incrementVertical = 0;
        }
        else
        {
            float fullHeight = count * resultHeight + distanceBetweenButtons * (count - 1);

            targetLeft = relativeCenter.x - resultWidth / 2;
            targetTop = alignCenter ? relativeCenter.y - fullHeight / 2 : 0;

            incrementHorizontal = 0;
            incrementVertical = resultHeight + distanceBetweenButtons;
        }

        for (int i = 0; i < count; i++)
        {
            int left = FixAbsoluteFloatCoordinate(targetLeft + incrementHorizontal * i);
            int top = FixAbsoluteFloatCoordinate(targetTop + incrementVertical * i);
            rects[i] = new Rect(left, top, resultWidth, resultHeight);
        }
        return rects;
    }

    public static Rect[] GetPositionFromGizmo(iGUIElement a_gizmo, iGUIElement a_targetElement,
        int count, float distanceBetweenButtons, bool horizontal)
    {
        return GetPositionFromGizmo(a_gizmo, a_targetElement, count, distanceBetweenButtons, horizontal, true);
    }

    public static void BeginWithColor(Color color)
    {
        prevColors.Push(GUI.color);
        GUI.color = color;
    }

    public static void EndWithColor()
    {
        if (prevColors.Count == 0)
        {
            // An unmatched End leaves GUI.color unchanged.
            LOG.Warn("BeginWithColor and EndWithColor do not match");
            return;
        }
        GUI.color = prevColors.Pop();
    }
}
