/*
 * Tests build level 1's room prefab S1 in code, load scene 1, then drive tools, pick-ups, Put
 * spots and the save data through clicks and waits on the test host. Load resets the game and lets
 * each test add children to the prefab before the scene loads. Part gives each component empty
 * lists, so a test can fill in the settings the inspector would set. Assertions read the save
 * lists in Df, which hold step names, object paths under "Mains/S1" and the tools held, and they
 * read the bag slots under Tools.ToolRoot. The waits give the flights, fades and panel moves time
 * to end.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToolAndSaveTests
{
    // The room as level 1's prefab S1, loaded by scene 1 as the game loads it; two frames so its Start ran.
    static void Load(Action<Transform> build)
    {
        Game.Reset();
        var s1 = Host.NewPrefab("S1/S1");
        // The prefab root also gets an Image, like the parts added under it.
        s1.AddComponent<Image>();
        build(s1.transform);
        GameStart.level = 1;
        Host.LoadScene(1);
        Host.Frame();
        Host.Frame();
    }

    // An Image with a T whose lists start empty, as the inspector leaves them.
    static T Part<T>(Transform parent, string name) where T : Component
    {
        var c = Game.Obj(parent, name, typeof(Image), typeof(T)).GetComponent<T>();
        // Each public field of generic type that is still null gets a new empty instance of its
        // declared type; fields already set stay as they are.
        foreach (var f in typeof(T).GetFields().Where(f => f.FieldType.IsGenericType && f.GetValue(c) == null)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
        return c;
    }

    static GameObject Img(Transform parent, string name, bool active = true)
    {
        var go = Game.Obj(parent, name, typeof(Image));
        // Parts that a tool shows later are created inactive.
        go.SetActive(active);
        return go;
    }

    static GameObject Go(string path) { return Game.Find(path).gameObject; }
    /// <summary>
    /// A missing slot makes Find return null, so reading .gameObject throws.
    /// </summary>
    static GameObject Tool(string name) { return Tools.ToolRoot.Find(name).gameObject; }
    /// <summary>
    /// Read on each use, so the value is the live save, not one taken at load time.
    /// </summary>
    static DataForSave Df { get { return GameSave.instance.df; } }

    /// <summary>G2: a pick-up, a hidden lid and a step survive leaving and entering level 1 again; DeletData clears the level.</summary>
    [Fact]
    public void SaveRestoresLevelOnReentryAndDeletDataClearsIt()
    {
        Load(r =>
        {
            var key = Part<PickUpTool>(r, "Key");
            key.step_Add = "key";
            key.open.Add(Img(r, "Gem", false));
            Img(r, "Lid");
        });
        Assert.True(Host.Click(Go("Mains/S1/Key")));
        // The lid is hidden through SaveSetFalse so that the save records it; the one-second wait
        // lets the key's pick-up finish.
        GameSave.instance.SaveSetFalse(Game.Find("Mains/S1/Lid"));
        Host.Wait(1f);
        // Steps are cleared so that "key" can come back only from the save.
        Steps.ClearSteps();
        Menu.PlayGame(1);
        Host.Frame();
        Assert.Null(Game.Find("Mains/S1/Key"));
        Assert.True(Go("Mains/S1/Gem").activeSelf);
        Assert.False(Go("Mains/S1/Lid").activeSelf);
        Assert.NotNull(Tools.ToolRoot.Find("Key"));
        Assert.True(Steps.CheckStep("key"));

        // After the level's data is deleted, re-entry must give the prefab's first state: key and
        // lid shown, gem hidden, bag empty.
        GameSave.instance.DeletData(1);
        Menu.PlayGame(1);
        Host.Frame();
        Assert.True(Go("Mains/S1/Key").activeSelf && Go("Mains/S1/Lid").activeSelf && !Go("Mains/S1/Gem").activeSelf);
        Assert.Equal(0, Tools.ToolRoot.childCount);
        Assert.False(Steps.CheckStep("key"));
    }

    /// <summary>G3: Bag shows the panel, hide and 3 s idle hide it; tools select with their views, deselect, and read.</summary>
    [Fact]
    public void BagShowsHidesSelectsOpensAndReads()
    {
        Load(r => { });
        // Registered as Tools/Key, so the Key tool, which has no view prefab, shows this sprite in
        // a "Papers" view.
        var paper = new Sprite();
        Host.RegisterResource("Tools/Key", paper);
        Host.NewPrefab("UsingThings/Map");
        Host.NewPrefab("UsingThings/Whole");
        Host.NewPrefab("UsingThings/NoteView");
        Tools.InitTool("Key", "Key", ToolType.CanOpen);
        Tools.InitTool("Map", "Map", ToolType.CanOpen);
        // Half opens the Whole prefab instead of a view of its own name; Note is readable and
        // opens NoteView.
        Tools.InitTool("Half", "Half", ToolType.CanOpen, 1, "Whole");
        Tools.InitTool("Note", "Note", ToolType.CanRead, 1, "", "NoteView");
        var panel = Tools.instance.rightTool;
        Assert.True(Host.Click("/Canvas/Panel/Bag"));
        Host.Wait(0.7f);
        Assert.Equal(1f, panel.localScale.x, 3);
        Assert.True(Host.Click("/Canvas/Panel/Tools/hide"));
        Host.Wait(0.5f);
        Assert.Equal(0f, panel.localScale.x, 3);
        Host.Click("/Canvas/Panel/Bag");
        // After a second open the panel still stands at 2.5 s and is hidden by 3.5 s, which is the
        // 3 s idle close.
        Host.Wait(2.5f);
        Assert.Equal(1f, panel.localScale.x, 3);
        Host.Wait(1f);
        Assert.Equal(0f, panel.localScale.x, 3);

        // Each click selects a tool and shows its view; the tool selected before it goes back to
        // unUsingColor, as Half does once Key is chosen.
        foreach (var (tool, view) in new[] { ("Map", "Map"), ("Half", "Whole"), ("Key", "Papers") })
        {
            Assert.True(Host.Click(Tool(tool)));
            Host.Wait(0.7f);
            Assert.True(Go("Using/" + view).activeInHierarchy);
            Assert.Equal(Color.white, Tool(tool).GetComponent<Image>().color);
        }
        Assert.Same(paper, Go("Using/Papers").GetComponent<Image>().sprite);
        Assert.Equal((Color)Tools.unUsingColor, Tool("Half").GetComponent<Image>().color);
        // A click on the selected tool deselects it: the view is destroyed, Using is hidden and
        // usingTool is cleared.
        Host.Click(Tool("Key"));
        Host.Wait(0.5f);
        Assert.True(Tools.usingTool == null && Game.Find("Using/Papers") == null && !Go("Using").activeSelf);
        Assert.Equal((Color)Tools.unUsingColor, Tool("Key").GetComponent<Image>().color);

        Host.Click(Tool("Note"));
        // The readingGlass opens the selected readable tool's view at full scale.
        Assert.True(Host.Click("/Canvas/Panel/Tools/readingGlass"));
        Host.Wait(0.7f);
        Assert.Equal(Vector3.one, Go("Using/NoteView").transform.localScale);
    }

    /// <summary>G4: a tap waits for its step, then the key flies into a new bag slot and saves its lists, paths and deal.</summary>
    [Fact]
    public void PickUpTapFliesToBagAndSaves()
    {
        Load(r =>
        {
            // The key sits under Shelf, so its saved path has three parts.
            var key = Part<PickUpTool>(Game.Obj(r, "Shelf").transform, "Key");
            key.step_Need.Add("lit");
            key.step_Add = "got";
            key.spriteName = "KeyIcon";
            key.useTimes = 2;
            key.open.Add(Img(r, "Hole", false));
            key.close.Add(Img(r, "Dust"));
            key.dealSceneName = "S1";
            key.openLoadPath.Add("Sign");
            key.closeLoadPath.Add("Web");
            key.dealCount = 0;
            key.openDeal.Add("Mains/S1/Chest");
            Img(r, "Sign", false);
            Img(r, "Web");
            Img(r, "Chest", false);
        });
        var icon = new Sprite();
        Host.RegisterResource("Tools/KeyIcon", icon);
        var key = Go("Mains/S1/Shelf/Key");
        // The first tap comes before "lit" is added and must not pick the key up.
        Host.Click(key);
        Steps.AddStep("lit");
        Assert.True(Host.Click(key));
        // dealCount 0 makes the openDeal path show at once, before the flight ends.
        Assert.True(Go("Mains/S1/Chest").activeSelf);
        Host.Wait(1f);
        // After the flight the key and its close targets, from both the list and the load paths,
        // are destroyed, and the open targets are shown.
        Assert.True(key == null && Game.Find("Mains/S1/Dust") == null && Game.Find("Mains/S1/Web") == null);
        Assert.True(Go("Mains/S1/Hole").activeSelf && Go("Mains/S1/Sign").activeSelf);
        Assert.Same(icon, Tool("Key").transform.GetChild(0).GetComponent<Image>().sprite);
        Assert.Equal(2, Tool("Key").GetComponent<ClickOnTools>().useTimes);
        Assert.Equal(new[] { "lit", "got" }, Df.finishSteps);
        // The deleted paths are saved in this order: the item, then the close list, then the close
        // load paths. The open paths are saved as the deal, then the open list, then the load
        // paths.
        Assert.Equal(new[] { "Mains/S1/Shelf/Key", "Mains/S1/Dust", "Mains/S1/Web" }, Df.deletePath);
        Assert.Equal(new[] { "Mains/S1/Chest", "Mains/S1/Hole", "Mains/S1/Sign" }, Df.openPath);
        Assert.Equal(new[] { "Key" }, Df.toolsHaving);
    }

    /// <summary>
    /// G4: with a delay the item ignores taps, picks itself up, and unsaved it goes back hidden (falseNames), as it
    /// was; an unsaved item whose child image flew gets the child back.
    /// </summary>
    [Fact]
    public void PickUpAfterDelayHidesUnsaved()
    {
        Load(r =>
        {
            var note = Part<PickUpTool>(r, "Note");
            note.autoPickupTime = 1f;
            note.save = false;
            var card = Part<PickUpTool>(r, "Card");
            card.save = false;
            Img(card.transform, "Face").transform.localPosition = new Vector3(5, 0, 0);
        });
        var go = Go("Mains/S1/Note");
        // While autoPickupTime runs, taps are refused; at 0.5 s nothing is in the bag, and by 2 s
        // the note has picked itself up.
        Assert.False(Host.Click(go));
        Host.Wait(0.5f);
        Assert.Equal(0, Tools.ToolRoot.childCount);
        Host.Wait(1.5f);
        Assert.NotNull(Tools.ToolRoot.Find("Note"));
        // An unsaved item is not destroyed: it goes back under Mains/S1, hidden, with its raycast
        // and colour restored. Only falseNames records it, so deletePath stays null.
        Assert.True(!go.activeSelf && go.GetComponent<Image>().raycastTarget && go.transform.parent == Game.Find("Mains/S1"));
        Assert.True(go.GetComponent<Image>().color == Color.white);
        Assert.Equal(new[] { "Mains/S1/Note" }, Df.falseNames);
        Assert.Null(Df.deletePath);

        var card = Go("Mains/S1/Card");
        Assert.True(Host.Click(card));
        Host.Wait(1f);
        Assert.NotNull(Tools.ToolRoot.Find("Card"));
        var face = card.transform.Find("Face");
        // The child Face returns to its local x of 5 at full scale, as before the flight.
        Assert.True(!card.activeSelf && face != null && face.localPosition == new Vector3(5, 0, 0) && face.localScale == Vector3.one);
        Assert.True(card.GetComponent<Image>().color == Color.white && face.GetComponent<Image>().color == Color.white && face.GetComponent<Image>().raycastTarget);
    }

    /// <summary>G5: Put refuses a missing step; then it uses the tool, shows and hides in two stages, and saves.</summary>
    [Fact]
    public void PutUsesToolAndFadesInTwoStages()
    {
        Load(r =>
        {
            var put = Part<Put>(r, "Lock");
            put.step_Need.Add("lit");
            put.usingName = "Key";
            put.step_Add = "unlocked";
            put.showTime = 0.3f;
            put.showTars.Add(Img(r, "Open", false));
            put.hideTars.Add(Img(r, "Shut"));
            put.finalShowTars.Add(Img(r, "Prize", false));
            put.sceneName = "S1";
            put.showPaths.Add("Sign");
            Img(r, "Sign", false);
        });
        // An untagged Key tool, with its default use count.
        Tools.InitTool("Key", "Key", ToolType.Untagged);
        var lck = Go("Mains/S1/Lock");
        Host.Click(Tool("Key"));
        // With "lit" missing, the lock must refuse the selected key and add no step.
        Host.Click(lck);
        Assert.False(Steps.CheckStep("unlocked"));
        Steps.AddStep("lit");
        Assert.True(Host.Click(lck));
        // showPaths act at once, and the lock stops taking raycasts so it cannot be used twice.
        Assert.True(Go("Mains/S1/Sign").activeSelf && !lck.GetComponent<Image>().raycastTarget);
        Host.Wait(0.6f);
        // After showTime the show targets and finalShowTars appear, while Shut is still present;
        // by 1 s it is hidden, which is the second stage.
        Assert.True(Go("Mains/S1/Open").activeSelf && Go("Mains/S1/Prize").activeSelf && Game.Find("Mains/S1/Shut") != null);
        Host.Wait(0.4f);
        Assert.False(Go("Mains/S1/Shut").activeSelf);
        // The use spent the key's only use, so the bag is empty and toolsHaving is saved empty.
        Assert.Equal(0, Tools.ToolRoot.childCount);
        Assert.Equal(new[] { "lit", "unlocked" }, Df.finishSteps);
        Assert.Equal(new[] { "Mains/S1/Sign", "Mains/S1/Open", "Mains/S1/Prize" }, Df.openPath);
        Assert.Equal(new[] { "Mains/S1/Shut" }, Df.falseNames);
        Assert.Empty(Df.toolsHaving);
    }

    /// <summary>G3 rule: each use counts down; the last one removes the tool and saves, so a third spot needing it refuses.</summary>
    [Fact]
    public void ToolsLastUseRemovesIt()
    {
        Load(r =>
        {
            foreach (var n in new[] { "A", "B", "C" })
            {
                var put = Part<Put>(r, n);
                put.usingName = "Key";
                put.step_Add = n;
                // A also accepts the key through usingNames, where "Saw" is listed first.
                if (n == "A") put.usingNames.AddRange(new[] { "Saw", "Key" });
            }
        });
        // Two uses: A brings them down to 1 and B removes the tool.
        Tools.InitTool("Key", "Key", ToolType.Untagged, 2);
        Host.Click(Tool("Key"));
        Host.Click(Go("Mains/S1/A"));
        Host.Wait(0.5f);
        Assert.Equal(1, Tool("Key").GetComponent<ClickOnTools>().useTimes);
        // After a use the slot's first child is again "Icon" at full scale.
        Assert.Equal("Icon", Tool("Key").transform.GetChild(0).name);
        Assert.Equal(Vector3.one, Tool("Key").transform.GetChild(0).localScale);
        Assert.Equal(new[] { 1 }, Df.toolsTimes);
        Host.Click(Go("Mains/S1/B"));
        Host.Wait(0.5f);
        Assert.True(Tools.ToolRoot.Find("Key") == null && Game.Find("Icon") == null);
        // The removal is already written to PlayerPrefs under "Y1" as an empty toolsHaving array.
        Assert.Contains("\"toolsHaving\":[]", PlayerPrefs.GetString("Y1"));
        Host.Click(Go("Mains/S1/C"));
        // C refuses because no key is left, so only A and B add their steps.
        Assert.Equal(new[] { "A", "B" }, Df.finishSteps);
    }

    /// <summary>G18: Creator.New puts a Resources prefab ("Em" with no path) under the game's panel, and under the menu's panel in scene 0.</summary>
    [Fact]
    public void CreatorNewInstantiatesUnderPanel()
    {
        Game.Level(1);
        // With no path, New puts the object under PanelManager.panel in the game scene.
        Assert.Same(PanelManager.panel, Creator.New().transform.parent);
        Game.Menu();
        Host.NewPrefab("Fx");
        var go = Creator.New("Fx");
        // In the menu, the "Fx" prefab lands active under /Canvas/Panel.
        Assert.True(go.activeInHierarchy && go.transform.parent == GameObject.Find("/Canvas/Panel").transform);
    }
}
