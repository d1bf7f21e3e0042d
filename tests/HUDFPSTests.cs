/*
 * Tests the frame-rate display. Each helper object gets its display component (a label, GUIText,
 * or only a Transform) before HUDFPS, and Host.Frame runs HUDFPS's Start and then its Update
 * within the same frame.
 */
using iGUI;
using UnityEngine;
using Xunit;

public class HUDFPSTests : SceneTest
{
    private static HUDFPS Fps<T>(float updateInterval) where T : Component
    {
        var gameObject = new GameObject("fps");
        gameObject.AddComponent<T>();
        var fps = gameObject.AddComponent<HUDFPS>();
        fps.updateInterval = updateInterval;
        return fps;
    }

    [Fact]
    public void LabelShowsFpsEachInterval()
    {
        var label = Fps<iGUILabel>(0.02f).GetComponent<iGUILabel>();
        Host.Frame(0.02f);
        // One frame of 0.02 s fills the 0.02 s interval: 1 / 0.02 = 50 fps, shown without decimals
        // in green; 20 and 5 fps are expected with two decimals.
        Assert.Equal(("50 fps", Color.green), (label.label.text, label.labelColor));
        Host.Frame(0.05f);
        Assert.Equal(("20.00 fps", Color.yellow), (label.label.text, label.labelColor));
        Host.Frame(0.2f);
        Assert.Equal(("5.00 fps", Color.red), (label.label.text, label.labelColor));
    }

    [Fact]
    public void MeanOfFrameRatesWithMilliseconds()
    {
        HUDFPS fps = Fps<iGUILabel>(0.035f);
        fps.showMilliseconds = true;
        Host.Frame(0.01f);
        Assert.Null(fps.GetComponent<iGUILabel>().label.text);
        // 0.01 + 0.03 = 0.04 s passes the 0.035 s interval. The mean of the two rates is (100 +
        // 33.3) / 2 ≈ 67 fps, and 1000 / 66.7 ≈ 15 ms; by elapsed time alone it would be 2 / 0.04
        // = 50 fps.
        Host.Frame(0.03f);
        Assert.Equal("67 fps : 15 ms", fps.GetComponent<iGUILabel>().label.text);
    }

    [Fact]
    public void GuiTextGetsTextAndMaterialColour()
    {
        GUIText text = Fps<GUIText>(0.02f).GetComponent<GUIText>();
        Host.Frame(0.02f);
        Assert.Equal(("50 fps", Color.green), (text.text, text.material.color));
    }

    [Fact]
    public void WithoutDisplayItDisablesItself()
    {
        HUDFPS fps = Fps<Transform>(0.02f);
        Host.Frame(0.02f);
        Assert.False(fps.enabled);
    }

    [Fact]
    public void HiddenInReleaseUnlessShowInRelease()
    {
        UnityEngine.Debug.isDebugBuild = false;
        HUDFPS hidden = Fps<iGUILabel>(0.02f);
        HUDFPS shown = Fps<iGUILabel>(0.02f);
        shown.showInRelease = true;
        Host.Frame(0.02f);
        Host.Frame(0.02f);

        Assert.False(hidden.GetComponent<iGUILabel>().enabled);
        // GetComponentInChildren here also returns disabled behaviours, so null means the hidden
        // HUDFPS was destroyed, not merely disabled.
        Assert.Null(hidden.GetComponentInChildren<HUDFPS>());
        Assert.Null(hidden.GetComponent<iGUILabel>().label.text);
        Assert.Equal("50 fps", shown.GetComponent<iGUILabel>().label.text);
    }
}
