/*
 * Tests layout and colour helpers against a scene with a root of 1000 by 1000, a container at
 * (100,50) inside it and a 40 by 40 gizmo at (200,100) inside the container. The target button has
 * no parent, so the layout pass leaves its rect unset, and only its 100 by 30 positionAndSize
 * feeds the slot sizes. The colour test relies on SceneTest resetting GUI.color to white before
 * each test.
 */
using System.Collections.Generic;
using System.Linq;
using iGUI;
using UnityEngine;
using Xunit;

public class GUIHelperTests : SceneTest
{
    private readonly iGUIElement gizmo, target;

    public GUIHelperTests()
    {
        var root = Add<iGUIRoot>(null, 0, 0, 1000, 1000);
        var container = Add<iGUIContainer>(root, 100, 50, 600, 400);
        gizmo = Add<iGUILabel>(container, 200, 100, 40, 40);
        target = Add<iGUIButton>(null, 0, 0, 100, 30);
        root.refreshRect();
    }

    private static float[] Positions(Rect[] rects)
    {
        return rects.SelectMany(r => new[] { r.x, r.y, r.width, r.height }).ToArray();
    }

    /// <summary>
    /// Row of 3: 3 × 100 + 2 × 10 = 320 wide, centred on x 220, so it starts at 220 − 160 = 60,
    /// giving 60, 170 and 280; each y is 120 − 30/2 = 105.
    /// </summary>
    [Fact]
    public void SlotsAroundGizmoInItsContainer()
    {
        // Gizmo centre (220, 120) in its container; slots 100 x 30, spaced by 10.
        Assert.Equal(new float[] { 60, 105, 100, 30, 170, 105, 100, 30, 280, 105, 100, 30 },
            Positions(GUIHelper.GetPositionFromGizmo(gizmo, target, 3, 10, true)));
        // With the sixth argument false the row is expected to start at the container's left edge
        // (x 0) instead of being centred, while y stays centred.
        Assert.Equal(new float[] { 0, 105, 100, 30, 110, 105, 100, 30, 220, 105, 100, 30 },
            Positions(GUIHelper.GetPositionFromGizmo(gizmo, target, 3, 10, true, false)));
        // Column of 3: 3 × 30 + 2 × 10 = 110 tall, so it starts at 120 − 55 = 65, giving 65, 105
        // and 145; x is 220 − 100/2 = 170.
        Assert.Equal(new float[] { 170, 65, 100, 30, 170, 105, 100, 30, 170, 145, 100, 30 },
            Positions(GUIHelper.GetPositionFromGizmo(gizmo, target, 3, 10, false)));
        Assert.Equal(new float[] { 170, 0, 100, 30, 170, 40, 100, 30, 170, 80, 100, 30 },
            Positions(GUIHelper.GetPositionFromGizmo(gizmo, target, 3, 10, false, false)));
        Assert.Equal(new float[] { 170, 105, 100, 30 }, Positions(new[] { GUIHelper.GetPositionFromGizmo(gizmo, target) }));
    }

    [Fact]
    public void FixAbsoluteFloatCoordinateTruncatesAndSnapsNearZero()
    {
        // 2.7, −2.7 and 105.5 are truncated towards zero, but 1.9 and −1.5 would truncate to 1 and
        // −1 yet are expected as 0, so small magnitudes are snapped to zero.
        Assert.Equal(new[] { 2, -2, 0, 0, 105 },
            new[] { 2.7f, -2.7f, 1.9f, -1.5f, 105.5f }.Select(GUIHelper.FixAbsoluteFloatCoordinate));
    }

    [Fact]
    public void NestedColorsRestoreInOrder()
    {
        // Each Begin is expected to remember the colour it replaces and each End to restore it;
        // the third End, with nothing left to restore, must leave white in place and not throw.
        GUIHelper.BeginWithColor(Color.red);
        GUIHelper.BeginWithColor(Color.green);
        Assert.Equal(Color.green, GUI.color);
        GUIHelper.EndWithColor();
        Assert.Equal(Color.red, GUI.color);
        GUIHelper.EndWithColor();
        Assert.Equal(Color.white, GUI.color);
        GUIHelper.EndWithColor();
        Assert.Equal(Color.white, GUI.color);
    }

    [Fact]
    public void RandomKeyFollowsWeights()
    {
        var zero = new Dictionary<string, float> { { "A", 0 }, { "B", 1 } };
        var single = new Dictionary<string, float> { { "C", 5 } };
        var weighted = new Dictionary<string, float> { { "D", 1 }, { "E", 3 } };
        Assert.All(Enumerable.Range(0, 1000), _ => Assert.Equal("B", SelectFromDictionary<string>.SelectRandomKey(zero)));
        Assert.All(Enumerable.Range(0, 100), _ => Assert.Equal("C", SelectFromDictionary<string>.SelectRandomKey(single)));
        // D has weight 1 of a total of 4, so about 1000 of the 4000 draws should be D; the
        // standard deviation is √(4000 × 0.25 × 0.75) ≈ 27, so the ±150 window leaves a spurious
        // failure practically impossible.
        int d = Enumerable.Range(0, 4000).Count(_ => SelectFromDictionary<string>.SelectRandomKey(weighted) == "D");
        Assert.InRange(d, 850, 1150);
    }
}
