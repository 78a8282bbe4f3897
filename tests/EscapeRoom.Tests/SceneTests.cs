/*
 * Builds small rooms of game scripts inside a loaded level, activates them, and checks pages,
 * popups, level pieces, level flow, visibility driven by state, loops, dialogue and the network
 * check against the simulated clock. Each room is an inactive box under the level's main object,
 * so inspector fields can be set before Awake and OnEnable run. Show then activates the room and
 * runs one frame so Start has also run. Pages opened by ClickToLoad come from prefabs made with
 * Host.NewPrefab. Saved results are read back from GameSave.instance.df's openPath, deletePath and
 * toolsHaving arrays and from the Y<level> prefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game scene's pages, popups, level pieces, level flow, shown-by-state objects, loops, dialogue and network check.</summary>
public class SceneTests
{
    /// <summary>
    /// Loads the level and returns an inactive box R under Mains/S&lt;level&gt;. This needs the
    /// level's main object to be named S&lt;level&gt;; level 7's is named Y7.
    /// </summary>
    static Transform Room(int level = 1) { Game.Level(level); return Box(Game.Find("Mains/S" + level), "R"); }
    /// <summary>
    /// Left inactive, so components added under it wait until the room is shown.
    /// </summary>
    static Transform Box(Transform p, string n) { var b = Game.Obj(p, n).transform; b.gameObject.SetActive(false); return b; }
    /// <summary>
    /// Every piece gets an Image so it can receive clicks and be faded. Passing on = false makes
    /// the piece start hidden.
    /// </summary>
    static GameObject Img(Transform p, string n, bool on = true) { var g = Game.Obj(p, n, typeof(Image)); g.SetActive(on); return g; }
    /// <summary>
    /// The component goes onto an active object under an inactive room, so its Awake waits for
    /// Show.
    /// </summary>
    static T Add<T>(Transform p, string n) where T : Component { return Img(p, n).AddComponent<T>(); }
    static void Show(Transform r) { r.gameObject.SetActive(true); Host.Frame(); }
    static GameObject Back { get { return Game.Find("BackToMain").gameObject; } }
    /// <summary>
    /// A strict range check with a 0.01 margin at both ends, so a loop sitting on its start or end
    /// value counts as stopped. For example, In(1.0f, 1, 1.2f) is false and In(1.1f, 1, 1.2f) is
    /// true.
    /// </summary>
    static bool In(float v, float a, float b) { return v > a + 0.01f && v < b - 0.01f; }

    /// <summary>
    /// ClickToLoad finds the page by the prefab name n. The Image lets the page be faded and
    /// clicked.
    /// </summary>
    static void Page(string n, params Type[] t) { var p = Host.NewPrefab(n); p.AddComponent<Image>(); foreach (var c in t) p.AddComponent(c); }

    static ClickToLoad Loader(Transform r, string n, string asset, bool main = false)
    {
        var l = Add<ClickToLoad>(r, n);
        // Requires no steps and uses no name. Only main loaders set FolderName, to the asset name;
        // page loaders leave it empty.
        l.usingName = ""; l.Step_Need = new List<string>(); l.LoadAssetName = asset; l.IsMain = main; l.FolderName = main ? asset : "";
        return l;
    }

    static ClickToScale Scaler(Transform r, string n, GameObject target, bool scale, bool open)
    {
        var s = Add<ClickToScale>(r, n);
        // Exactly one of doScale and doFade is set, so scale = false makes a fade. stepsAdd starts
        // empty so callers can add steps to it.
        s.target = target.transform; s.doScale = scale; s.doFade = !scale; s.stepsAdd = new List<string>();
        s.closeOpen = open ? ClickToScale.CloseOrOpen.Open : ClickToScale.CloseOrOpen.Close;
        return s;
    }

    /// <summary>G6: a page zooms into Secondary from the click, BackToMain fades it away, a main scene replaces Mains and hides open pages.</summary>
    [Fact]
    public void ClickToLoadOpensPagesAndMainsAndBackToMainClosesPages()
    {
        var r = Room();
        Page("P1");
        var toPage = Loader(r, "ToPage", "P1");
        // Placed at (300, 200) so the zoom visibly starts at the click. Just after the click the
        // page is tiny and right of x = 250; after 1 s it is full size at the origin.
        toPage.transform.localPosition = new Vector3(300, 200, 0);
        var toMain = Loader(r, "ToMain", "S2", true);
        // This sprite is expected on VagueMain after the switch to S2.
        toMain.vagueMain = new Sprite();
        Show(r);
        var vague = Game.Find("Secondary/VagueMain").gameObject;

        Assert.True(Host.Click(toPage.gameObject));
        var page = Game.Find("Secondary/P1");
        Assert.True(page.localScale.x < 0.1f && page.position.x > 250 && vague.activeSelf && Back.activeSelf);
        Host.Wait(1);
        Assert.True(page.localScale == Vector3.one && page.position == Vector3.zero);
        Assert.True(Host.Click(Back));
        Host.Wait(0.5f);
        Assert.Null(Game.Find("Secondary/P1"));
        Assert.False(vague.activeSelf || Back.activeSelf);

        // The page is reopened before S2 loads, to check that the main switch hides it along with
        // VagueMain, BackToMain and S1, while S2's image ends fully opaque.
        Host.Click(toPage.gameObject);
        Assert.True(Host.Click(toMain.gameObject));
        Host.Wait(0.5f);
        Assert.False(Game.Find("Secondary/P1").gameObject.activeSelf || vague.activeSelf || Back.activeSelf || Game.Find("Mains/S1").gameObject.activeSelf);
        Assert.Equal(1, Game.Find("Mains/S2").GetComponent<Image>().color.a);
        Assert.Same(toMain.vagueMain, vague.GetComponent<Image>().sprite);
    }

    /// <summary>G6: pages holding BackToMainOnceShow or S4UnloadScenes close themselves once shown.</summary>
    [Fact]
    public void PagesCloseThemselvesWhenShown()
    {
        var r = Room();
        // P1 is expected to close itself within 0.5 s. P2 is still there at 0.5 s but gone by 1.5
        // s, and BackToMain is hidden after that.
        Page("P1", typeof(BackToMainOnceShow));
        Page("P2", typeof(S4UnloadScenes));
        var a = Loader(r, "A", "P1");
        var b = Loader(r, "B", "P2");
        Show(r);
        Host.Click(a.gameObject);
        Assert.NotNull(Game.Find("Secondary/P1"));
        Host.Wait(0.5f);
        Assert.Null(Game.Find("Secondary/P1"));
        Host.Click(b.gameObject);
        Host.Wait(0.5f);
        Assert.NotNull(Game.Find("Secondary/P2"));
        Host.Wait(1);
        Assert.Null(Game.Find("Secondary/P2"));
        Assert.False(Back.activeSelf);
    }

    /// <summary>G7 and G6's popup mode: ClickToScale opens by scale with the EventSystem locked, BackToMain shrinks the popup, fades obey tool and step.</summary>
    [Fact]
    public void ClickToScaleOpensAndClosesUnderItsConditionsWithInputLocked()
    {
        var r = Room();
        Page("P1");
        var load = Loader(r, "Load", "P1");
        var pop = Img(r, "Pop", false);
        var bg = Img(r, "BG", false);
        var lamp = Img(r, "Lamp", false);
        var open = Scaler(r, "Open", pop, true, true);
        open.openTar = bg.transform;
        // Open adds the step S1Pop that Lit needs. Dim instead needs the Key tool to be selected.
        open.stepsAdd.Add("S1Pop");
        var lit = Scaler(r, "Lit", lamp, false, true);
        lit.stepNeed = "S1Pop";
        var dim = Scaler(r, "Dim", lamp, false, false);
        dim.usingToolName = "Key";
        // Puts Key in the tool bar (Tools.ToolRoot), where clicking it selects it.
        Tools.InitTool("Key", "Key", ToolType.Untagged);
        Show(r);
        // Before S1Pop exists, Lit is expected to do nothing.
        Host.Click(lit.gameObject);
        Assert.False(lamp.activeSelf);
        // P1 is fully open before the popup opens, so Back later closes only the popup and leaves
        // the page.
        Host.Click(load.gameObject);
        Host.Wait(1);

        Assert.True(Host.Click(open.gameObject));
        Assert.True(pop.activeSelf && bg.activeSelf && pop.transform.localScale.x < 0.5f && Steps.CheckStep("S1Pop"));
        // While the popup scales open, Host.Click returns false, because input is locked.
        Assert.False(Host.Click(lit.gameObject));
        Assert.False(lamp.activeSelf);
        Host.Wait(0.5f);
        Assert.True(pop.transform.localScale == Vector3.one);
        // Back closes the popup first: after 0.3 s Pop and BG are hidden, but P1 and BackToMain
        // remain.
        Assert.True(Host.Click(Back));
        Host.Wait(0.3f);
        Assert.False(pop.activeSelf || bg.activeSelf);
        Assert.True(Back.activeSelf && Game.Find("Secondary/P1") != null);

        // With S1Pop now set, Lit shows the lamp almost transparent and fades it to alpha 1 within
        // 0.5 s.
        Assert.True(Host.Click(lit.gameObject));
        var im = lamp.GetComponent<Image>();
        Assert.True(lamp.activeSelf && im.color.a < 0.1f);
        Host.Wait(0.5f);
        Assert.Equal(1, im.color.a);
        // Without Key selected, Dim leaves the lamp on. After Key is picked in the tool bar, Dim
        // fades the lamp out and deactivates it.
        Host.Click(dim.gameObject);
        Host.Wait(0.5f);
        Assert.True(lamp.activeSelf);
        Host.Click(Tools.ToolRoot.Find("Key").gameObject);
        Host.Click(dim.gameObject);
        Host.Wait(0.5f);
        Assert.False(lamp.activeSelf);
    }

    /// <summary>G10: S6Rabbit, S4LampMoveDown, S5GetKnife, ShowToDeTool and S5StoneDown act once shown and save their end state.</summary>
    [Fact]
    public void LevelPiecesActingWhenShownSaveTheirEndState()
    {
        var r = Room();
        Add<S6Rabbit>(r, "Rabbit");
        var lamp = Add<S4LampMoveDown>(r, "Lamp");
        // LampPos at (0, -100) is the target of both the lamp's drop and the stone's final
        // position.
        var pos = Img(r, "LampPos", false);
        pos.transform.localPosition = new Vector3(0, -100, 0);
        lamp.pos = pos.transform;
        Add<S5GetKnife>(r, "Knife");
        Add<ShowToDeTool>(r, "Decoder");
        // JieMiQi is added so ShowToDeTool can be seen taking it out of the tool bar.
        Tools.InitTool("JieMiQi", "JieMiQi", ToolType.Untagged);
        var stone = Add<S5StoneDown>(r, "Stone");
        var soldier = Img(r, "Soldier");
        var down = Img(r, "Down", false);
        stone.finalPos = pos.transform; stone.soilder2 = soldier.transform; stone.down = down.transform;
        Show(r);
        // After 0.5 s the decoder tool is gone and the knife is saved as S4Knife_Final.
        Host.Wait(0.5f);
        Assert.Null(Tools.ToolRoot.Find("JieMiQi"));
        Assert.Equal(new[] { "S4Knife_Final" }, GameSave.instance.df.toolsHaving);
        // After 3 more seconds, Lamp and Stone are destroyed, LampPos and Down are shown, and
        // Soldier is hidden.
        Host.Wait(3);
        Assert.True(lamp == null && stone == null && pos.activeSelf && down.activeSelf && !soldier.activeSelf);
        // The expected paths mix this room's objects (Mains/S1/R/...) with fixed paths to objects
        // outside the room, such as Mains/S5/S5Soilder2Down, in the listed order.
        Assert.Equal(new[] { "Secondary/S6RabbitBG/S6RabbitGetting", "Mains/S1/R/LampPos", "Mains/S5/S5Soilder2Down" }, GameSave.instance.df.openPath);
        Assert.Equal(new[] { "Secondary/S6RabbitBG/S6HatShowing", "Secondary/S6RabbitBG/S6BranchShowing", "Mains/S1/R/Lamp", "Mains/S1/R/Stone", "Mains/S1/R/Soldier" }, GameSave.instance.df.deletePath);
    }

    /// <summary>
    /// G10: S59Grids flips one tile at a time, rounds of three revert, and 5, 7, 8 after S5WYJ open the panel; a page
    /// closed mid-round and opened again starts a new round.
    /// </summary>
    [Fact]
    public void GridTilesOpenThePanelOnlyOnFiveSevenEightAfterTheStep()
    {
        var r = Room(5);
        Transform grid = null;
        GameObject opened = null;
        S59Grids[] tiles = null;
        // Builds S59GridsBG under Secondary with tiles 5, 7, 8 and 1, each with its own sprite.
        // Calling it again after the page is destroyed reassigns grid, opened and tiles.
        Action page = () =>
        {
            grid = Box(Game.Find("Secondary"), "S59GridsBG");
            foreach (var n in new[] { "S59GridsBGScale", "S59GridsBlack", "S59GridsKeyPanel" }) Img(grid, n);
            opened = Img(grid, "S59GridOpen", false);
            tiles = new[] { 5, 7, 8, 1 }.Select(i => { var t = Add<S59Grids>(grid, "T" + i); t.index = i; t.sp = new Sprite(); return t; }).ToArray();
            grid.gameObject.SetActive(true);
        };
        page();
        // Hidden in Mains/S5 so the test can see the solved grid open it.
        var pinTu = Img(Game.Find("Mains/S5"), "S5LeftPinTuOpen", false);
        // The reading glass is saved as held, so using it up shows in the save and survives the
        // restart.
        Tools.InitTool("S5ReadingGlass", "S5ReadingGlass", ToolType.CanRead);
        GameSave.instance.SaveTools();
        Show(r);
        Action<int> pick = i => { Host.Click(tiles.First(t => t.index == i).gameObject); Host.Wait(0.5f); };

        // Without S5WYJ, 5, 7 and 8 do not open the panel. After a round of three, every tile is
        // clickable again and shows no sprite.
        pick(5); pick(7); pick(8);
        Assert.False(opened.activeSelf);
        Assert.All(tiles, t => Assert.True(t.ima.raycastTarget && t.ima.sprite == null));
        // Tile 1 starts a new round, and the page is then destroyed mid-round and rebuilt.
        pick(1);
        UnityEngine.Object.Destroy(grid.gameObject);
        Host.Frame();
        page();
        Host.Frame();
        Steps.AddStep("S5WYJ");
        // Tile 1 is clicked before tile 5's half-second flip ends. Because 7 and 8 then open the
        // panel, the test expects that click on 1 to count for nothing.
        Host.Click(tiles[0].gameObject);
        pick(1);
        pick(7);
        Assert.Same(tiles[1].sp, tiles[1].ima.sprite);
        pick(8);
        Assert.True(opened.activeSelf && pinTu.activeSelf);
        Assert.All(tiles, t => Assert.True(t.ima.raycastTarget));
        // The three background images are expected to be deleted, which leaves S59GridOpen and the
        // tiles and accounts for the three deletePath entries.
        Assert.Equal(new[] { "S59GridOpen", "T5", "T7", "T8", "T1" }, grid.Cast<Transform>().Select(t => t.name));
        Assert.Null(Tools.ToolRoot.Find("S5ReadingGlass"));
        Assert.Equal(3, GameSave.instance.df.deletePath.Length);
        Assert.Equal(new[] { "Secondary/S59GridsBG/S59GridOpen", "Mains/S5/S5LeftPinTuOpen" }, GameSave.instance.df.openPath);
        // A restart: a new run on the same save.
        Host.Wait(0.2f);
        // Y5 is read before Game.Reset and written back after it, so the reloaded level 5 starts
        // from this run's save. The reading glass must stay used up.
        var y5 = PlayerPrefs.GetString("Y5");
        Game.Reset(); PlayerPrefs.SetString("Y5", y5); GameStart.level = 5; Host.LoadScene(1); Host.Frame();
        Assert.Null(Tools.ToolRoot.Find("S5ReadingGlass"));
    }

    /// <summary>G10: S3MedicineUse with its tool, RollBack, C5ShowBubble, S4JMQRotate and ButtonRotaeManage on clicks.</summary>
    [Fact]
    public void ClickedLevelPiecesUseTheMedicineFlipTalkAndTurn()
    {
        var r = Room();
        var med = Add<S3MedicineUse>(r, "Medicine");
        med.gap = Img(r, "Gap").transform;
        med.pulling = Img(r, "Pulling", false).transform;
        med.leftStage = Img(Img(r, "LeftP").transform, "Left").transform;
        med.rightStage = Img(Img(r, "RightP").transform, "Right").transform;
        med.lPos = med.rPos = Img(r, "Pos").transform;
        var finals = new[] { Img(r, "LeftFinal", false), Img(r, "RightFinal", false) };
        med.leftStageFinal = finals[0].transform; med.rightFinalStage = finals[1].transform;
        var card = Add<RollBack>(r, "Card");
        card.changeObj = Img(r, "Face", false); card.open = Img(r, "Open", false); card.close = Img(r, "Close");
        var talk = Add<C5ShowBubble>(r, "Talk");
        talk.bubble = Img(r, "Bubble", false).GetComponent<Image>();
        var jmq = Add<S4JMQRotate>(r, "JMQ");
        jmq.gap = Img(r, "Dial").transform; jmq.rotateAngle = 45;
        var turn = Add<Button>(r, "Turn");
        turn.onClick.AddListener(jmq.RotateGap);
        var rot = Add<ButtonRotaeManage>(r, "Rot");
        rot.btn1 = Add<Button>(r, "Cw"); rot.btn2 = Add<Button>(r, "Ccw"); rot.rotationTar = Img(r, "Wheel").transform;
        Tools.InitTool("S3MedicineBottle", "S3MedicineBottle", ToolType.Untagged);
        Show(r);

        // With no tool selected, the click is expected to change nothing, so deletePath is still
        // null.
        Host.Click(med.gameObject);
        Assert.Null(GameSave.instance.df.deletePath);
        Host.Click(Tools.ToolRoot.Find("S3MedicineBottle").gameObject);
        Host.Click(med.gameObject);
        // After 3 s both final stages are shown, LeftP and Pulling are removed, and the bottle is
        // used up. The saved paths are fixed S3 names rather than this room's.
        Host.Wait(3);
        Assert.True(finals.All(f => f.activeSelf) && r.Find("LeftP") == null && r.Find("Pulling") == null);
        Assert.Empty(GameSave.instance.df.toolsHaving);
        Assert.Equal(new[] { "Mains/S3/S3RightMask", "Mains/S3/S3StageLeftMask" }, GameSave.instance.df.deletePath);
        Assert.Equal(new[] { "Mains/S3/S3LeftShow", "Mains/S3/S3RightShow" }, GameSave.instance.df.openPath);

        // After 0.9 s the card and Close are destroyed, Open is shown, and the face is back at
        // full scale.
        Host.Click(card.gameObject);
        Host.Wait(0.9f);
        Assert.True(card == null && card.close == null && card.open.activeSelf && card.changeObj.transform.localScale == Vector3.one);
        // The bubble appears nearly transparent and is hidden again within 0.5 s.
        Host.Click(talk.gameObject);
        Assert.True(talk.bubble.gameObject.activeSelf && talk.bubble.color.a < 0.2f);
        Host.Wait(0.5f);
        Assert.False(talk.bubble.gameObject.activeSelf);

        // Two quick clicks are expected to turn the dial only 45 degrees, so a click during a turn
        // is ignored.
        Host.Click(turn.gameObject);
        Host.Click(turn.gameObject);
        Host.Wait(0.4f);
        Assert.Equal(45, jmq.gap.eulerAngles.z, 3);
        // btn1 turns the wheel +90 degrees and stays non-interactable until the turn ends, under
        // 0.3 s. btn2 then turns it back to 0.
        Host.Click(rot.btn1.gameObject);
        Assert.False(rot.btn1.interactable);
        Host.Wait(0.3f);
        Assert.True(rot.btn1.interactable);
        Assert.Equal(90, rot.rotationTar.eulerAngles.z, 3);
        Host.Click(rot.btn2.gameObject);
        Host.Wait(0.3f);
        Assert.Equal(0, rot.rotationTar.eulerAngles.z, 3);
    }

    /// <summary>G11: NextLevel and S4NextLeve record LevelPass and load the next level; S5Failed wipes level 5 and reloads it.</summary>
    [Fact]
    public void LevelFlowPassesLevelsAndRestartsLevelFive()
    {
        var r = Room();
        // From level 1 with nextLevel 4, LevelPass is expected to record 1, the level just left,
        // and S4 to load.
        Add<NextLevel>(r, "Next").nextLevel = 4;
        Show(r);
        Host.Click(r.Find("Next").gameObject);
        Host.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("LevelPass"));
        Assert.NotNull(Game.Find("Mains/S4"));
        // S4NextLeve placed in S4 is expected to act within 1.2 s, setting LevelPass to 4 and
        // moving to level 5.
        Game.Obj(Game.Find("Mains/S4"), "Done", typeof(S4NextLeve));
        Host.Wait(1.2f);
        Assert.Equal(4, PlayerPrefs.GetInt("LevelPass"));
        Assert.Equal(5, GameStart.level);
        // The step is expected to be written to Y5 at once, with no separate save call.
        Steps.AddStep("S5Trap");
        Assert.Contains("S5Trap", PlayerPrefs.GetString("Y5"));
        var failed = Img(Game.Find("Mains/S5"), "Failed");
        failed.AddComponent<S5Failed>();
        // The frame lets S5Failed's Start run before the click. The click is expected to empty Y5,
        // forget the step and reload level 5, so the clicked object is gone and a new S5 exists.
        Host.Frame();
        Host.Click(failed);
        Host.Frame();
        Assert.True(failed == null && Game.Find("Mains/S5") != null);
        Assert.Equal("", PlayerPrefs.GetString("Y5"));
        Assert.False(Steps.CheckStep("S5Trap"));
    }

    /// <summary>G12: ShowByStep pairs steps and prefs with its targets, ShowByPrefs follows a pref, ShowByLanguage the system language.</summary>
    [Fact]
    public void ShownByStepPrefsAndLanguage()
    {
        var r = Room();
        Steps.AddStep("A");
        PlayerPrefs.SetInt("P", 6);
        var s = Add<ShowByStep>(r, "ByStep");
        s.showTars = Enumerable.Range(0, 3).Select(i => Img(r, "S" + i, false)).ToList();
        s.hideTars = Enumerable.Range(0, 3).Select(i => Img(r, "H" + i)).ToList();
        // Target i follows showSteps[i] or prefs[i]. Index 0 has step A and index 1 has neither B
        // nor N. Index 2 has only pref P. For each shown target, the hide target at the same index
        // turns off.
        s.showSteps = new List<string> { "A", "B" };
        s.prefs = new List<string> { "N", "N", "P" };
        var on = Add<ShowByPrefs>(r, "On");
        // P is set, so T1 is shown. Q was never set, so T2 is hidden even though active is true.
        on.prefabsName = "P"; on.active = true; on.tar = Img(r, "T1", false);
        var off = Add<ShowByPrefs>(r, "Off");
        off.prefabsName = "Q"; off.active = true; off.tar = Img(r, "T2");
        Show(r);
        Assert.Equal(new[] { true, false, true, false, true, false, true, false },
            s.showTars.Concat(s.hideTars).Concat(new[] { on.tar, off.tar }).Select(g => g.activeSelf));

        var shown = new List<string>();
        // Each culture gets a new ShowByLanguage on the already shown room, so it runs on the next
        // frame under that culture. Exactly one of its three targets is expected to be visible.
        foreach (var c in new[] { "ja-JP", "zh-CN", "en-US" })
        {
            CultureInfo.CurrentUICulture = new CultureInfo(c);
            var l = Add<ShowByLanguage>(r, "Lang");
            l.chinese = Img(r, "zh"); l.english = Img(r, "en"); l.japanese = Img(r, "ja");
            Host.Frame();
            shown.Add(new[] { l.chinese, l.english, l.japanese }.Single(g => g.activeSelf).name);
        }
        Assert.Equal(new[] { "ja", "zh", "en" }, shown);
    }

    /// <summary>G13: AutoFade, AutoScale and Shake (on each axis asked) still move after ten simulated seconds; Rotate_OnceEnable wobbles and is destroyed.</summary>
    [Fact]
    public void LoopsRunOnTheSimulatedClock()
    {
        var r = Room();
        var fade = Add<AutoFade>(r, "Fade");
        fade.startColor = new Color(1, 1, 1, 0.2f); fade.time = 1;
        var scale = Add<AutoScale>(r, "Scale");
        var shake = Add<Shake>(r, "Shake");
        // Shake scales X with amplitude XS = 2. Both shakes X and Y with total = 2.
        shake.shakeX = true; shake.randomDuration = false; shake.duration = 0.5f; shake.XS = 2;
        var both = Add<Shake>(r, "Both");
        both.shakeX = both.shakeY = true; both.randomDuration = false; both.duration = 0.5f; both.total = 2;
        var wobble = Add<Rotate_OnceEnable>(r, "Wobble");
        wobble.destory = true;
        var im = fade.GetComponent<Image>();
        Show(r);
        Host.Wait(0.1f);
        Assert.True(In(wobble.transform.eulerAngles.z, 0, 30));
        // The values are checked at 0.1 s and at 10.5 s, and must lie inside their ranges both
        // times, so no loop has stopped at an end. The final wait brings the clock past 20 s, by
        // which time the wobble is expected to be destroyed.
        for (int i = 0; i < 2; i++, Host.Wait(10.4f))
            Assert.True(In(im.color.a, 0.2f, 1) && In(scale.transform.localScale.x, 1, 1.2f) && In(shake.transform.localScale.x, 1, 2) && In(both.transform.localScale.y, 1, 2));
        Assert.True(wobble == null);
    }

    /// <summary>G14: the workbook's lines, read in the menu, show through DialogueControl; the end opens, closes and saves, once.</summary>
    [Fact]
    public void DialogueShowsTheWorkbookLinesThenOpensClosesAndSaves()
    {
        // The level is reached through the menu because the tips are read there. Game.Level would
        // reset ReadXml's statics before loading.
        Game.Menu();
        Host.Click("/Canvas/Panel/SM/Play");
        Host.Frame();
        var r = Box(Game.Find("Mains/S1"), "R");
        var talk = Add<ClickToShowDialogue>(r, "Talk");
        // Both lines use index "1", and order sends the first line to speaker 0 and the second to
        // speaker 1.
        talk.dialogueIndexes = new List<string> { "1", "1" };
        talk.order = new List<int> { 0, 1 };
        var open = talk.open = Img(r, "Open", false);
        var close = talk.close = Img(r, "Close");
        Show(r);
        Host.Click(talk.gameObject);
        Host.Wait(0.6f);
        var mask = GameObject.Find("/Canvas/Panel/DialogueMask").GetComponent<DialogueControl>();
        Assert.Equal("The first tip of level 1.", mask.speakers[0].text);
        Assert.False(mask.speakers[1].gameObject.activeSelf);
        // Clicking the mask is expected to hide speaker 0 and show speaker 1 with the next line.
        Assert.True(Host.Click(mask.gameObject));
        Assert.True(mask.speakers[1].gameObject.activeSelf && !mask.speakers[0].gameObject.activeSelf);
        Assert.Equal("The first tip of level 1.", mask.speakers[1].text);
        Host.Click(mask.gameObject);
        // A second click on Talk after the dialogue ends must not reopen it. After 0.6 s the mask
        // is gone, Open is shown, Close is destroyed, and each save array holds one path.
        Host.Click(talk.gameObject);
        Host.Wait(0.6f);
        Assert.True(mask == null && close == null && open.activeSelf && GameObject.Find("/Canvas/Panel/DialogueMask") == null);
        Assert.Equal(new[] { "Mains/S1/R/Open" }, GameSave.instance.df.openPath);
        Assert.Equal(new[] { "Mains/S1/R/Close" }, GameSave.instance.df.deletePath);
    }

    /// <summary>G17: the 5 s check opens NetWorkRequest only on a Chinese system with no internet.</summary>
    [Fact]
    public void NetworkRequestOpensOnAChineseSystemWithNoInternet()
    {
        Game.Level(1);
        // The first six seconds run under the en-US culture set by Reset, with no internet. Under
        // zh-CN, any kind of reachability keeps the popup away. Only losing the connection opens
        // it within the next 5 s check.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Wait(6);
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Host.Wait(5);
        Assert.Null(Game.Find("NetWorkRequest"));
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Wait(5);
        Assert.NotNull(Game.Find("NetWorkRequest"));
    }
}
