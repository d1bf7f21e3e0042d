// Example program: plays Unity's part for the GUI scripts. Builds a small scene in code, runs frames
// through the stand-in's frame step, clicks on some frames and prints what the scripts show.
using System;
using System.Collections.Generic;
using iGUI;
using log4net;
using log4net.Config;
using UnityEngine;

// A game screen's smart prefab script: its message field is bound to the element named "message".
public class iGUISmartPrefab_Greeting : SmartObjectBase
{
    /// <summary>
    /// Filled in from the child label whose variableName is "message" (set on the prototype at the
    /// asset setup below); Init dereferences it, so Init throws a NullReferenceException if the
    /// field is still null when it runs.
    /// </summary>
    [HideInInspector] public iGUILabel message;

    protected override void Init()
    {
        message.label.text = "Hello from " + name;
    }
}

public static class Program
{
    /// <summary>
    /// Color is a struct with no custom Equals, so lookups compare r, g, b and a field by field;
    /// the print at the end of the loop throws KeyNotFoundException if the label ever gets any
    /// colour other than these four.
    /// </summary>
    private static readonly Dictionary<Color, string> colours = new Dictionary<Color, string>
        { { Color.white, "white" }, { Color.green, "green" }, { Color.yellow, "yellow" }, { Color.red, "red" } };

    /// <summary>
    /// Parents the new GameObject before adding the element, so the element's container is known at
    /// once; only positionAndSize is set here, and rect keeps its default until a layout pass
    /// (refreshRect or adding a smart object) computes it.
    /// </summary>
    private static T Element<T>(Component parent, string name, float x, float y, float width, float height) where T : iGUIElement
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent != null ? parent.transform : null;
        T element = gameObject.AddComponent<T>();
        element.positionAndSize = new Rect(x, y, width, height);
        return element;
    }

    public static void Main()
    {
        // BasicConfigurator attaches a console appender to this assembly's repository; the
        // threshold of Info then suppresses Debug-level messages from the scripts.
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(Program).Assembly));
        LogManager.GetRepository(typeof(Program).Assembly).Threshold = log4net.Core.Level.Info;

        var root = Element<iGUIRoot>(null, "root", 0, 0, 800, 600);
        var fpsLabel = Element<iGUILabel>(root, "fps", 10, 10, 200, 20);
        // HUDFPS shares the label's GameObject, because it writes its text and colour into the
        // label it finds there; showMilliseconds adds the " : N ms" part to that text.
        fpsLabel.gameObject.AddComponent<HUDFPS>().showMilliseconds = true;

        int frame = 0;
        string taken = null;
        var button = Element<iGUIButton>(root, "play", 10, 40, 100, 30);
        button.label.text = "Play";
        // The lambda only records which element took the click; the loop below prints "dropped"
        // whenever a click leaves taken null, so whatever the wrapper lets through or holds back
        // shows up in the output.
        iGUIButtonActionWrapper.WrapButtonClickCallback(button, e => taken = "button " + ((iGUIButton)e).label.text);
        var image = Element<iGUIImage>(root, "logo", 120, 40, 30, 30);
        iGUIButtonActionWrapper.WrapButtonClickCallback(image, e => taken = "image " + e.name);

        // The smart prefab asset, as the game's resources hold it.
        var prototype = Element<iGUISmartObject>(null, "GreetingPrefab", 0, 0, 300, 40);
        // The smart prefab's script is found through codeComponent on the prototype's own
        // GameObject.
        prototype.codeComponent = prototype.gameObject.AddComponent<iGUISmartPrefab_Greeting>();
        Element<iGUILabel>(prototype, "message", 5, 5, 290, 30).variableName = "message";
        // Once stored as an asset, the prototype's hierarchy is skipped by Host.Frame, whose Runs
        // walks up the parents checking for assets, so the prototype's own script never gets Start
        // or Update.
        Host.AddAsset("SmartObjects/_Misc/GreetingPrefab", prototype.gameObject);

        var panel = Element<iGUIContainer>(root, "panel", 10, 100, 400, 200);
        // Create runs Init before returning, so the next line can already read the greeting. The
        // copy sits at (0,0) inside the panel at (10,100) and its label at (5,5), so with root
        // dpiScale 1 and no padding the label's rect is (15,105).
        var created = SmartPrefab<iGUISmartPrefab_Greeting>.Create(panel);
        Console.WriteLine("SmartPrefab.Create: " + created.Script.message.label.text + " at " + created.Script.message.rect.x + "," + created.Script.message.rect.y);
        var holder = Element<iGUISmartObjectHolder>(root, "holder", 10, 320, 300, 40);
        holder.smartObjectPrototype = prototype;

        // Calls the delegate that iGUI would call on a click, passing the element as the caller;
        // after wrapping, this is the wrapper's delegate, not the lambda.
        Action clickButton = () => button.clickCallback(button), clickImage = () => image.clickCallback(image);
        var clicks = new Dictionary<int, Action> { { 3, clickButton }, { 4, clickButton }, { 5, clickImage }, { 9, clickButton }, { 70, clickImage } };
        string shown = null;
        foreach (float deltaTime in Frames())
        {
            // Frame runs before the checks below, so on frame 1 the Start of HUDFPS and of the
            // holder have already run.
            Host.Frame(deltaTime);
            frame++;
            if (frame == 2)
            {
                // The holder built its instance from the prototype in its Start on frame 1, so by
                // frame 2 the instance exists and its script has been bound.
                var instance = holder.GetInstance();
                Console.WriteLine("holder " + holder.name + " shows " + instance.name + ": "
                    + instance.GetComponent<iGUISmartPrefab_Greeting>().message.label.text);
            }
            if (clicks.TryGetValue(frame, out Action click))
            {
                // Reset so that a click that does not reach the lambda prints "dropped" instead of
                // the previous frame's result.
                taken = null;
                click();
                Console.WriteLine("frame " + frame + ": click " + (taken != null ? "taken by " + taken : "dropped"));
            }
            // Prints only on change; HUDFPS leaves the text null until its first interval ends, so
            // the first line appears only once the text is first set.
            if (fpsLabel.label.text != shown)
            {
                shown = fpsLabel.label.text;
                Console.WriteLine("frame " + frame + ": " + shown + " in " + colours[fpsLabel.labelColor]);
            }
        }
    }

    // Fast frames, then slower and slower ones.
    private static IEnumerable<float> Frames()
    {
        // 60 frames of 1/64 s (64 fps), then 30 of 1/16 s (16 fps), then 30 of 1/4 s (4 fps):
        // about 10.3 s of simulated time in total, which should move the readout through several
        // colours.
        for (int i = 0; i < 120; i++)
        {
            yield return i < 60 ? 1 / 64f : i < 90 ? 1 / 16f : 1 / 4f;
        }
    }
}
