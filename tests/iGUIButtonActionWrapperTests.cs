/*
 * Tests for iGUIButtonActionWrapper, which attaches to an element's click callback and forwards
 * each click to the callbacks it holds. Each test fires clicks through the Click helper, advancing
 * host frames between them. It then checks which callbacks ran and in what order, including which
 * clicks that come too close together are dropped.
 */
using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;
using Xunit;

public class iGUIButtonActionWrapperTests : SceneTest
{
    private readonly iGUIButton button;
    private readonly List<string> calls = new List<string>();

    public iGUIButtonActionWrapperTests()
    {
        button = Add<iGUIButton>(null);
    }

    /// <summary>
    /// Advances the host framesBefore frames, then invokes the button's clickCallback directly as a
    /// click would, so each test controls how many frames separate its clicks.
    /// </summary>
    private void Click(int framesBefore = 0)
    {
        for (int i = 0; i < framesBefore; i++)
        {
            Host.Frame(0.02f);
        }
        button.clickCallback(button);
    }

    [Fact]
    public void ClicksWithinFramesToSkipAreDropped()
    {
        var callers = new List<iGUIElement>();
        iGUIButtonActionWrapper.WrapButtonClickCallback(button, callers.Add);
        // Of these four clicks only the first gets through: the second comes zero frames after it
        // and the third four frames after it. The last click, five frames after the first, is
        // counted.
        Click();
        Click();
        Click(4);
        Assert.Single(callers);
        Assert.Same(button, callers[0]);
        Click(1);
        Assert.Equal(2, callers.Count);
    }

    [Fact]
    public void SetReplacesAddAppendsResetClears()
    {
        var wrapper = iGUIButtonActionWrapper.WrapButtonClickCallback(button);
        // No callback is set yet, so this click records nothing, and the click at 47 still fires
        // although no frames pass in between.
        Click();
        wrapper.SetClickCallback(() => calls.Add("action"));
        Click();
        wrapper.AddClickCallback(new Action<iGUIElement>(e => calls.Add("element " + e.name)));
        wrapper.AddClickCallback(new iGUIEventCallback(e => calls.Add("callback")));
        wrapper.AddClickCallback(() => calls.Add("action2"));
        // Add appends after the action already set, so all four callbacks run in order for this
        // one click.
        Click(5);
        wrapper.SetClickCallback(new iGUIEventCallback(e => calls.Add("set callback")));
        Click(5);
        wrapper.SetClickCallback(new Action<iGUIElement>(e => calls.Add("set element")));
        Click(5);
        wrapper.ResetClickCallback();
        // After the reset this click records nothing; the next click, five frames after the last
        // recorded one, fires the new callback.
        Click(5);
        wrapper.SetClickCallback(() => calls.Add("after reset"));
        Click();
        Assert.Equal(new[] { "action", "action", "element iGUIButton", "callback", "action2", "set callback", "set element", "after reset" }, calls);
    }

    [Fact]
    public void ImageAndSeparateWrappers()
    {
        var image = Add<iGUIImage>(null);
        iGUIButtonActionWrapper.WrapButtonClickCallback(image, e => calls.Add("image " + e.name));
        image.clickCallback(image);

        iGUIButtonActionWrapper.WrapButtonClickCallback(button, e => calls.Add("first"));
        var second = iGUIButtonActionWrapper.WrapButtonClickCallback(button);
        // The callback of this wrapper, destroyed right after it is created, never appears in the
        // results.
        UnityEngine.Object.Destroy(iGUIButtonActionWrapper.WrapButtonClickCallback(button, e => calls.Add("destroyed")));
        Click();
        second.SetClickCallback(() => calls.Add("second"));
        // The second wrapper fires even though this click follows the previous one with no frames
        // between, while the first wrapper records nothing this time.
        Click();
        Assert.Equal(new[] { "image iGUIImage", "first", "second" }, calls);
    }
}
