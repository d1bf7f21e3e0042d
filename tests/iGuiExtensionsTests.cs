/*
 * Tests extension methods on iGUI elements: collapsing a size to its content, converting points
 * between screen and client space, walking and editing the element tree, and setting positions
 * that snap near zero. Every element is added under one 1000 by 1000 root built in the
 * constructor.
 */
using System;
using iGUI;
using UnityEngine;
using Xunit;

public class iGuiExtensionsTests : SceneTest
{
    private readonly iGUIRoot root;

    public iGuiExtensionsTests()
    {
        root = Add<iGUIRoot>(null, 0, 0, 1000, 1000);
    }

    [Fact]
    public void CollapseContainerToItemsPlusMarginsAndPadding()
    {
        var container = Add<iGUIContainer>(root, 10, 20, 500, 500);
        container.margin = new RectOffset { left = 1, right = 2, top = 3, bottom = 4 };
        container.padding = new RectOffset { left = 5, right = 6, top = 7, bottom = 8 };
        Add<iGUILabel>(container, 0, 0, 50, 20);
        Add<iGUILabel>(container, 100, 40, 30, 30);
        var empty = Add<iGUIContainer>(root, 10, 20, 500, 500);

        container.CollapseWidthAndHeight();
        empty.CollapseWidthAndHeight();

        // The items reach 130 to the right (100 + 30) and 70 down (40 + 30). Margins add 1 + 2 and
        // 3 + 4, and padding adds 5 + 6 and 7 + 8, giving 144 by 92 at the unchanged origin.
        Assert.Equal(new Rect(10, 20, 130 + 3 + 11, 70 + 7 + 15), container.positionAndSize);
        // A container with no items keeps its original size.
        Assert.Equal(new Rect(10, 20, 500, 500), empty.positionAndSize);
    }

    [Fact]
    public void CollapseLabelToItsText()
    {
        var label = Add<iGUILabel>(root, 0, 0, 100, 50);
        label.label.text = "hello";
        label.CollapseWidth();
        // CollapseWidth changes only the width, to five characters for "hello"; the later call
        // also sets the height to one line.
        Assert.Equal(new Rect(0, 0, 5 * GUIStyle.CharWidth, 50), label.positionAndSize);
        label.CollapseWidthAndHeight();
        Assert.Equal(new Rect(0, 0, 5 * GUIStyle.CharWidth, GUIStyle.LineHeight), label.positionAndSize);
    }

    [Fact]
    public void PointsBetweenScreenAndClient()
    {
        root.dpiScale = 2;
        var container = Add<iGUIContainer>(root, 10, 20, 100, 100);
        container.padding = new RectOffset { left = 5, top = 7 };

        Vector2 client = container.PointToClient(new Vector2(60, 100));
        // With dpiScale 2, screen point (60, 100) halves to (30, 50). Subtracting the container
        // origin (10, 20) and padding (5, 7) then gives (15, 23), and PointToScreen reverses this.
        Assert.Equal(new Vector2(15, 23), client);
        Assert.Equal(new Vector2(60, 100), container.PointToScreen(client));
    }

    [Fact]
    public void ElementTree()
    {
        var container = Add<iGUIContainer>(root);
        var button = Add<iGUIButton>(container);
        var scrollView = Add<iGUIScrollView>(root);
        var item = Add<iGUILabel>(scrollView);
        var inLabel = Add<iGUILabel>(item);

        Assert.Equal(container, button.GetParentContainer());
        // The button sits in a container but in no scroll view, while the item is the reverse: its
        // ancestors, the scroll view and the root, yield no container.
        Assert.Null(button.GetParentScrollView());
        Assert.Equal(scrollView, item.GetParentScrollView());
        Assert.Null(item.GetParentContainer());

        container.passive = true;
        // Setting passive on the container makes its child count as passive, but not an element in
        // another branch.
        Assert.True(button.IsActuallyPassive());
        Assert.False(item.IsActuallyPassive());

        iGUIRoot.mouseOverElement = button;
        // With the mouse over the button, the button and its container both report it, while an
        // unrelated scroll view does not.
        Assert.True(container.IsMouseOverWithChildren());
        Assert.True(button.IsMouseOverWithChildren());
        Assert.False(scrollView.IsMouseOverWithChildren());

        // Removing a label nested under another label throws. Removing the button and the item
        // empties the container's items and clears the item's container reference.
        Assert.Throws<Exception>(() => inLabel.RemoveFromParent());
        button.RemoveFromParent();
        item.RemoveFromParent();
        Assert.Empty(container.items);
        Assert.Null(item.container);
    }

    [Fact]
    public void FixedPositionsSnapNearZero()
    {
        var label = Add<iGUILabel>(root, 50, 50, 50, 50);
        label.SetPositionFixed(new Vector2(1.5f, 30.5f));
        // Here 1.5 snaps to 0 while 30.5 stays; below, -1.9 and width 1 become 0 while 2 and 50.5
        // stay.
        Assert.Equal(new Rect(0, 30.5f, 50, 50), label.positionAndSize);
        label.SetPositionAndSizeFixed(new Rect(-1.9f, 2, 1, 50.5f));
        Assert.Equal(new Rect(0, 2, 0, 50.5f), label.positionAndSize);
    }
}
