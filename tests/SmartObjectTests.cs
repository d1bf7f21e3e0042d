/*
 * Tests smart prefabs: creating a copy of a stored prefab asset and binding its script's fields to
 * labels by variableName, wrapping existing elements, pooling copies, and holders that
 * instantiate, adopt or save their prototype. Each test stores a Card prefab under
 * "SmartObjects/_Misc/CardPrefab", with one label per field name, the name "twice" used twice.
 */
using System;
using System.Collections;
using iGUI;
using UnityEngine;
using Xunit;

// A game screen's smart prefab script, as the screens (not part of this code) bring them.
public class iGUISmartPrefab_Card : SmartObjectBase
{
    /// <summary>
    /// Of the fields below, only title is expected to be bound: the duplicated name, the
    /// iGUIElement-typed field, the field without HideInInspector and the internal field all stay
    /// null in the create test.
    /// </summary>
    [HideInInspector] public iGUILabel title;
    [HideInInspector] public iGUILabel twice;
    [HideInInspector] public iGUIElement subtype;
    public iGUILabel visible;
    [HideInInspector] internal iGUILabel hidden = null;
    public int inits, coroutineSteps;

    protected override void Init() { inits++; }

    /// <summary>
    /// The first step runs during creation and the second on the next frame, which the create test
    /// checks through coroutineSteps.
    /// </summary>
    protected override IEnumerator InitCoroutine()
    {
        coroutineSteps++;
        yield return null;
        coroutineSteps++;
    }
}

/// <summary>
/// No asset is stored for this name, so creating it is expected to throw.
/// </summary>
public class iGUISmartPrefab_Missing : SmartObjectBase { }
/// <summary>
/// Without the iGUISmartPrefab_ prefix, Create is expected to return null instead of throwing.
/// </summary>
public class CardScript : SmartObjectBase { }

public class SmartObjectTests : SceneTest
{
    private readonly iGUIRoot root;
    private readonly iGUISmartObject card;

    public SmartObjectTests()
    {
        root = Add<iGUIRoot>(null, 0, 0, 1000, 1000);
        card = Prefab<iGUISmartPrefab_Card>("_Misc", "Card");
    }

    private static iGUISmartObject Prefab<T>(string folder, string name) where T : SmartObjectBase
    {
        var smartObject = Add<iGUISmartObject>(null, 0, 0, 200, 100);
        smartObject.name = name + "Prefab";
        smartObject.codeComponent = smartObject.gameObject.AddComponent<T>();
        foreach (string variable in new[] { "title", "twice", "twice", "subtype", "visible", "hidden" })
        {
            Add<iGUILabel>(smartObject, 5, 5, 50, 20).variableName = variable;
        }
        Host.AddAsset("SmartObjects/" + folder + "/" + name + "Prefab", smartObject.gameObject);
        return smartObject;
    }

    [Fact]
    public void CreateInContainerBindsTheCopysFields()
    {
        var container = Add<iGUIContainer>(root, 10, 10, 500, 500);
        var prefab = SmartPrefab<iGUISmartPrefab_Card>.Create(container);
        iGUISmartPrefab_Card script = prefab.Script;

        Assert.NotEqual(card.codeComponent, script);
        Assert.Equal(container, prefab.GuiElement.container);
        Assert.Equal(prefab.GuiElement.transform, script.title.transform.parent);
        // Container (10,10) + copy (0,0) + label (5,5) gives (15,15), with dpiScale 1 and no
        // padding.
        Assert.Equal(new Rect(15, 15, 50, 20), script.title.rect);
        Assert.Null(script.twice);
        Assert.Null(script.subtype);
        Assert.Null(script.visible);
        Assert.Null(script.hidden);
        Assert.Equal((1, 1), (script.inits, script.coroutineSteps));
        Host.Frame(0.02f);
        Host.Frame(0.02f);
        // The second frame finishes the coroutine, and Start during these frames does not run Init
        // again, so inits stays 1.
        Assert.Equal((1, 2), (script.inits, script.coroutineSteps));
    }

    [Fact]
    public void CreateInScrollViewAndByName()
    {
        var scrollView = Add<iGUIScrollView>(root);
        var prefab = SmartPrefab<iGUISmartPrefab_Card>.Create(scrollView);
        Assert.Equal(scrollView, prefab.GuiElement.container);
        Assert.NotNull(prefab.Script.title);

        var container = Add<iGUIContainer>(root);
        Assert.Null(SmartPrefab<CardScript>.Create(container));
        Assert.Null(SmartPrefab<CardScript>.Create(scrollView));
        Assert.Equal("/Missing", SmartPrefab<iGUISmartPrefab_Missing>.GetSmartPrefabFullName("iGUISmartPrefab_Missing"));
        Assert.Throws<Exception>(() => SmartPrefab<iGUISmartPrefab_Missing>.Create(container));
    }

    [Fact]
    public void ReferenceFromElement()
    {
        var element = Add<iGUISmartObject>(root);
        Assert.Null(SmartPrefab<CardScript>.CreateReferenceFromElement(element));
        var first = element.gameObject.AddComponent<CardScript>();
        Assert.Equal(first, SmartPrefab<CardScript>.CreateReferenceFromElement(element).Script);
        var second = element.gameObject.AddComponent<CardScript>();
        Assert.Equal(second, SmartPrefab<CardScript>.CreateReferenceFromElement(element).Script);
        // A destroyed object compares equal to null in the stub, so this shows that wrapping the
        // element with a second script destroyed the first one.
        Assert.True(first == null);
    }

    [Fact]
    public void PoolReusesPerContainer()
    {
        var container = Add<iGUIContainer>(root);
        var other = Add<iGUIContainer>(root);
        var pool = new SmartObjectPool();

        var a = pool.GetElementFromPool<iGUISmartPrefab_Card>(container);
        Assert.Equal(container, a.GuiElement.container);
        Assert.True(a.GuiElement.enabled);
        pool.ReleaseAllElements();
        Assert.False(a.GuiElement.enabled);
        Assert.Same(a, pool.GetElementFromPool<iGUISmartPrefab_Card>(container));
        Assert.True(a.GuiElement.enabled);

        var b = pool.GetElementFromPool<iGUISmartPrefab_Card>(other);
        Assert.NotSame(a, b);
        pool.ReleaseElement(b);
        // Releasing twice must not queue b twice: the second request for the other container then
        // gets a new copy.
        pool.ReleaseElement(b);
        Assert.Same(b, pool.GetElementFromPool<iGUISmartPrefab_Card>(other));
        Assert.NotSame(b, pool.GetElementFromPool<iGUISmartPrefab_Card>(other));
    }

    [Fact]
    public void HolderInstantiatesItsPrototypeOnStart()
    {
        var holder = Add<iGUISmartObjectHolder>(root, 10, 10, 200, 100);
        holder.smartObjectPrototype = card;
        Host.Frame(0.02f);

        iGUIElement instance = holder.GetInstance();
        Assert.Equal("Card_SmartPrefab", instance.name);
        Assert.Equal("Card_Placeholder", holder.name);
        Assert.Equal(holder, instance.container);
        // The instance sits at (0,0) inside the holder at (10,10), so its rect is the holder's
        // (10,10,200,100).
        Assert.Equal(new Rect(10, 10, 200, 100), instance.rect);
        var script = instance.GetComponent<iGUISmartPrefab_Card>();
        Host.Frame(0.02f);
        // Calling it again after creation must not repeat Init, as inits stays 1.
        script.InitSmartObject();
        Assert.Equal(1, script.inits);
        Assert.NotNull(script.title);

        holder.DestroyInstance();
        holder.CreateInstance(true);
        // DestroyInstance destroyed the old copy; CreateInstance then leaves exactly one child.
        Assert.True(instance == null);
        Assert.NotNull(holder.GetInstance());
        Assert.Single(holder.items);
    }

    [Fact]
    public void HolderAdoptsOrWaits()
    {
        var adopting = Add<iGUISmartObjectHolder>(root);
        adopting.smartObjectPrototype = card;
        var existing = (GameObject)UnityEngine.Object.Instantiate(card.gameObject);
        existing.transform.parent = adopting.transform;
        var waiting = Add<iGUISmartObjectHolder>(root);
        waiting.smartObjectPrototype = card;
        waiting.instantiateAtRuntime = false;
        Host.Frame(0.02f);

        Assert.Equal(existing, adopting.GetInstance().gameObject);
        Assert.Single(adopting.items);
        // With instantiateAtRuntime off, Start creates nothing, so GetInstance returns null.
        Assert.Null(waiting.GetInstance());
    }

    [Fact]
    public void NestedHolderIsInitialisedWithTheOuterInstance()
    {
        var outer = Prefab<iGUISmartPrefab_Card>("_Misc", "Outer");
        Add<iGUISmartObjectHolder>(outer).smartObjectPrototype = card;
        var holder = Add<iGUISmartObjectHolder>(root);
        holder.smartObjectPrototype = outer;

        // GetInstance works without a frame, and the holder inside the copied Outer prefab is
        // expected to have made its own Card instance already.
        var nested = holder.GetInstance().GetComponentInChildren<iGUISmartObjectHolder>();
        Assert.Equal("Card_Placeholder", nested.name);
        Assert.Single(nested.items);
    }

    [Fact]
    public void SavedInstanceShowsInNewHolders()
    {
        var holder = Add<iGUISmartObjectHolder>(root);
        holder.smartObjectPrototype = card;
        holder.GetInstance();
        Host.Frame(0.02f);
        holder.GetInstance().GetComponent<iGUISmartPrefab_Card>().title.label.text = "changed";
        // Writes the live instance back into the Card asset, which keeps its name "CardPrefab", so
        // a later holder copies the changed text, yet its labels are new objects, not the saved
        // instance's.
        holder.SaveInstanceToPrefab();

        var another = Add<iGUISmartObjectHolder>(root);
        another.smartObjectPrototype = card;
        Host.Frame(0.02f);
        var script = another.GetInstance().GetComponent<iGUISmartPrefab_Card>();
        Assert.Equal("changed", script.title.label.text);
        Assert.Equal("CardPrefab", card.name);
        Assert.NotEqual(holder.GetInstance().transform, script.title.transform.parent);
    }
}
