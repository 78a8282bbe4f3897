/*
 * Tests the door puzzles by building each one in code and driving it through Host. A builder makes
 * a hidden room R under Mains/S1 of level 1, holding a Shut image, a hidden Open image and a Door
 * object with the puzzle component. It fills the component's fields, then activates R and runs a
 * frame. Tests click or press pieces with half a second of game time after each. They use Shut to
 * check that a wrong or partial entry leaves the room closed, and Opened to check that the right
 * one shows Open, removes Shut and saves both paths and the step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DoorTests
{
    /// <summary>
    /// The room of the last Room call, shared by every helper below; each builder replaces it, so
    /// the helpers act on the newest room.
    /// </summary>
    static Transform R;
    static List<string> L(params string[] s) { return s.ToList(); }
    static List<GameObject> G(params GameObject[] g) { return g.ToList(); }
    /// <summary>
    /// Op and Cl build a new list on each read; Opened expects the door to save them as the full
    /// paths Mains/S1/R/Open and Mains/S1/R/Shut.
    /// </summary>
    static List<string> Op { get { return L("R/Open"); } }
    static List<string> Cl { get { return L("R/Shut"); } }
    static GameObject O(string n, params Type[] t) { return Game.Obj(R, n, t); }
    static GameObject Img(string n, float x = 0, float y = 0) { var g = O(n, typeof(Image)); g.transform.position = new Vector3(x, y); return g; }
    static Transform Pt(string n, float x) { var t = O(n).transform; t.position = new Vector3(x, 0); return t; }
    static GameObject Txt(string n, string s) { var g = O(n, typeof(Text)); g.GetComponent<Text>().text = s; return g; }
    static string Text(GameObject g) { return g.GetComponent<Text>().text; }
    /// <summary>
    /// Allows 0.01 in distance with z included, so the object must also sit at z 0.
    /// </summary>
    static void At(GameObject g, float x, float y) { Assert.True(Vector3.Distance(g.transform.position, new Vector3(x, y)) < 0.01f, g.name + g.transform.position); }
    /// <summary>
    /// Each click must reach its target, with Host.Click returning true. The half second after it
    /// lets a change that a click starts land before the next click or check, as the NumKeyDoor
    /// test shows.
    /// </summary>
    static void C(params GameObject[] gs) { foreach (var g in gs) { Assert.True(Host.Click(g)); Host.Wait(0.5f); } }
    static void M(params GameObject[] gs) { foreach (var g in gs) { Assert.True(Host.MouseDown(g)); Host.Wait(0.5f); } }
    static void Tool(string n) { Assert.True(Host.Click(Tools.ToolRoot.Find(n).gameObject)); Assert.Equal(n, Tools.GetUsingName()); }

    /// <summary>Level 1 with an inactive room R under Mains/S1: Shut (closed by the door), Open (hidden), and Door holding T.</summary>
    static T Room<T>() where T : Component
    {
        Game.Level(1);
        R = Game.Obj(Game.Find("Mains/S1"), "R").transform;
        // R stays inactive until Go, so a builder can fill the door's fields before the door
        // starts, which the comment in Move relies on.
        R.gameObject.SetActive(false);
        Img("Shut"); Img("Open").SetActive(false);
        return O("Door", typeof(Image), typeof(T)).GetComponent<T>();
    }
    static void Go() { R.gameObject.SetActive(true); Host.Frame(); }

    /// <summary>
    /// The check after a wrong or partial entry: after one more frame, Open is hidden, Shut still
    /// exists and step ok is not done.
    /// </summary>
    static void Shut()
    {
        Host.Frame();
        Assert.False(R.Find("Open").gameObject.activeSelf);
        Assert.NotNull(R.Find("Shut"));
        Assert.False(Steps.CheckStep("ok"));
    }
    /// <summary>
    /// Pass false for a door with no step to add, as StackRotateDoor has; the PlayerPrefs string Y1
    /// must hold the removed Shut's path, so the save must already have been written.
    /// </summary>
    static void Opened(bool step = true)
    {
        Host.Frame();
        var df = GameSave.instance.df;
        Assert.True(R.Find("Open").gameObject.activeSelf);
        Assert.Null(R.Find("Shut"));
        Assert.Contains("Mains/S1/R/Open", df.openPath);
        Assert.Contains("Mains/S1/R/Shut", df.deletePath);
        Assert.Contains("Mains/S1/R/Shut", PlayerPrefs.GetString("Y1"));
        if (step) { Assert.True(Steps.CheckStep("ok")); Assert.Contains("ok", df.finishSteps); }
    }

    static GameObject[] Pic(params string[] need)
    {
        var d = Room<PictureKeyDoor>();
        d.changeTars = G(Img("P0"), Img("P1"));
        d.pictures = Enumerable.Range(0, 3).Select(i => new Sprite { name = "p" + i }).ToList();
        d.picStartNums = new List<int> { 0, 0 };
        d.CorrectKey = "12"; d.Steps_Need = L(need); d.Steps_Add = "ok";
        d.SceneName = "S1"; d.PathsOpenTars = Op; d.PathsCloseTars = Cl; d.OpenTars = G(); d.CloseTars = G();
        Go();
        return d.changeTars.ToArray();
    }
    static GameObject Rot(params string[] need)
    {
        var d = Room<RotateKeyDoor>();
        d.gos = G(Img("A")); d.rotateAngle = 90; d.correctKeys = new float[] { 180 };
        d.step_Need = L(need); d.Step_Add = "ok"; d.sceneName = "S1"; d.openSceneNames = Op; d.closeSceneNames = Cl;
        Go();
        return d.gos[0];
    }
    static GameObject[] Abacus(params string[] need)
    {
        var d = Room<AbacusDoor>();
        d.moveTars = G(Img("B0", 5), Img("B1", 5)); d.trs = new[] { 0, 10, 20 }.Select(x => Pt("T" + x, x)).ToList();
        d._moveX = true; d.correctOrder = "21"; d.stepNeed = L(need); d.stepAdd = "ok";
        d.sceneName = "S1"; d.openPaths = Op; d.closePaths = Cl; d.openTars = G(); d.closeTars = G();
        Go();
        return d.moveTars.ToArray();
    }
    static GameObject Radios(params string[] need)
    {
        var d = Room<RadioCheck>();
        var f = Img("F");
        for (int i = 0; i < 3; i++) Game.Obj(f.transform, "c" + i).SetActive(false);
        d.fathers = G(f); d.correctKey = new[] { 2 }; d.step_need = L(need); d.step_add = "ok";
        d.sceneName = "S1"; d.openPath = Op; d.closePath = Cl;
        Go();
        return f;
    }
    static int Lit(GameObject f) { return f.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf); }
    static GameObject[] Num(List<string> strs, bool panels, params string[] need)
    {
        var d = Room<NumKeyDoor>();
        d.nums = G(Txt("N0", "0"), Txt("N1", "0")); d.strs = strs; d.correctKey = "11";
        if (panels) { d.keysPanels = new List<Transform> { Pt("K0", 0), Pt("K1", 0) }; d.rotateAngle = 36; }
        d.step_Need = L(need); d.step_Add = "ok"; d.sceneName = "S1"; d.openPaths = Op; d.closePaths = Cl;
        Go();
        return d.nums.ToArray();
    }
    static GameObject[] Colour(params string[] need)
    {
        var d = Room<ColorKeyDoor>();
        d.targets = G(Img("C0"), Img("C1")); d.colors = new[] { Color.white, Color.red, Color.blue }; d.correctKey = new[] { 1, 2 };
        d.step_Need = L(need); d.step_Add = "ok"; d.sceneName = "S1"; d.openPaths = Op; d.closePaths = Cl;
        Go();
        return d.targets.ToArray();
    }
    static InputDoor Keypad(bool collider, params string[] need)
    {
        var d = Room<InputDoor>();
        d.keys = G(Img("K1"), Img("K2"), Img("K3")); d.keyValues = L("1", "2", "3"); d.password = "21"; d.useCollider = collider;
        d.showText = Txt("Show", "").GetComponent<Text>();
        d.step_Need = L(need); d.step_Add = "ok"; d.sceneName = "S1"; d.openPaths = Op; d.closePaths = Cl;
        Go();
        return d;
    }
    static GameObject[] Move(params string[] need)
    {
        var d = Room<MoveToOpen>();
        d.pieces = G(Img("A", 0, 50), Img("B", 10, 50)); d.orders = L("a", "b"); d.places = new List<Transform> { Pt("P0", 100), Pt("P1", 200) };
        d.correctOrder = "ba"; d.step_Need = L(need); d.step_Add = "ok"; d.sceneName = "S1"; d.openPaths = Op; d.closePaths = Cl;
        // As a page zoomed in from a click: still small at the click point when Start runs.
        R.localPosition = new Vector3(400, 300); R.localScale = Vector3.one * 0.1f;
        Go();
        // R is back at its plain place and size after Go, yet wrong pieces are still expected back
        // at (0, 50) and (10, 50), their places within R as built.
        R.localPosition = Vector3.zero; R.localScale = Vector3.one;
        return d.pieces.ToArray();
    }

    [Fact]
    public void PictureKeyDoorOpensOnItsPictures()
    {
        // Clicking P0 and P1 once makes 11 and stays shut; a second P1 click makes 12 and opens,
        // showing p2; a later P0 click leaves its picture at 1.
        var p = Pic();
        C(p[0], p[1]); Shut();
        C(p[1]); Opened();
        Assert.Equal("p2", p[1].GetComponent<Image>().sprite.name);
        C(p[0]); Assert.Equal(1, p[0].GetComponent<ClickToChangePic>().pictureID);
    }

    [Fact]
    public void RotateKeyDoorOpensOnItsAngle()
    {
        var a = Rot();
        // Each press turns 90 degrees: one press leaves 90 and stays shut, the second reaches the
        // key 180 and opens, and a third after opening is expected to leave 180.
        M(a); Shut(); Assert.Equal(90, a.transform.eulerAngles.z, 1);
        M(a); Opened();
        M(a); Assert.Equal(180, a.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void AbacusDoorOpensOnItsBeads()
    {
        var b = Abacus();
        // Both beads are built at x 5 and are expected on the first stop, x 0, after Go. Key 21 is
        // met with bead 0 on stop 2 (x 20) and bead 1 on stop 1 (x 10).
        At(b[0], 0, 0);
        C(b[0], b[1]); Shut(); At(b[1], 10, 0);
        C(b[0]); Opened(); At(b[0], 20, 0);
        C(b[0]); At(b[0], 20, 0);
    }

    [Fact]
    public void RadioCheckOpensOnItsCount()
    {
        var f = Radios();
        // Two clicks light two children of F and stay shut; the third lights all three and opens;
        // a fourth changes nothing.
        C(f, f); Shut(); Assert.Equal(2, Lit(f));
        C(f); Opened(); Assert.Equal(3, Lit(f));
        C(f); Assert.Equal(3, Lit(f));
    }

    [Fact]
    public void StackRotateDoorOpensWhenPiecesTurnWithTheirDisc()
    {
        var d = Room<StackRotateDoor>();
        var disc = Img("D"); var pc = O("Pc", typeof(Children_StackRotate));
        pc.transform.position = new Vector3(10, 0); pc.GetComponent<Children_StackRotate>().father = Pt("Goal", -10);
        d.fathers = new List<Transform> { disc.transform }; d.gos = new List<Transform> { pc.transform };
        d.disA = disc.transform; d.disB = Pt("B", 10); d.rotateAngle = 90;
        d.sceneName = "S1"; d.path_Open = Op; d.path_Close = Cl; d.openTars = G(); d.closeTars = G();
        Go();
        // One click turns the disc 90 degrees, carrying the piece from (10, 0) to (0, 10) as its
        // child; the second is expected to open and drop it on its goal at (-10, 0).
        C(disc); Shut(); At(pc, 0, 10); Assert.Same(disc.transform, pc.transform.parent);
        C(disc); Opened(false); At(pc, -10, 0);
        C(disc); At(pc, -10, 0);
    }

    [Fact]
    public void NumKeyDoorOpensOnItsDigitsTurnedByPanelOrClick()
    {
        var n = Num(L(), true);
        // The digit only changes once the half second has passed: right after the click it still
        // reads 0, then 1, with panel K0 turned 36 degrees.
        Assert.True(Host.Click(n[0])); Assert.Equal("0", Text(n[0]));
        Host.Wait(0.5f); Shut(); Assert.Equal("1", Text(n[0])); Assert.Equal(36, R.Find("K0").eulerAngles.z, 1);
        C(n[1]); Opened();
        // A second click 0.05 s into the first one's turn still counts: digit 1 goes to 3, and
        // panel K1 ends at 3 × 36 = 108 degrees.
        Host.Click(n[1]); Host.Wait(0.05f); Host.Click(n[1]); Host.Wait(0.5f); Assert.Equal("3", Text(n[1])); Assert.Equal(108, R.Find("K1").eulerAngles.z, 1);
        n = Num(L(), false);
        C(n[0]); Shut(); Assert.Equal("1", Text(n[0]));
        C(n[1]); Opened();
        // After opening, a fresh Shut and ten more clicks: the digit stays 1 and the new Shut is
        // not removed.
        Img("Shut"); C(Enumerable.Repeat(n[0], 10).ToArray()); Assert.Equal("1", Text(n[0])); Assert.NotNull(R.Find("Shut"));
    }

    [Fact]
    public void ColorKeyDoorOpensOnItsColours()
    {
        var c = Colour();
        // Clicks step through white, red, blue: one click each gives red, red and stays shut; a
        // second on C1 gives blue, meeting key 1, 2.
        C(c[0], c[1]); Shut(); Assert.Equal(Color.red, c[1].GetComponent<Image>().color);
        C(c[1]); Opened(); Assert.Equal(Color.blue, c[1].GetComponent<Image>().color);
        Img("Shut"); C(c[1], c[1], c[1]); Assert.NotNull(R.Find("Shut"));
    }

    [Fact]
    public void InputDoorTakesMouseDownKeysAndClearsAWrongEntry()
    {
        // With useCollider set, a click on a key enters nothing; only a mouse press does.
        var d = Keypad(true); var k = d.keys;
        C(k[0]); Assert.Equal("", d.showText.text);
        M(k[0]); Assert.Equal("1", d.showText.text);
        // Keys hold 1, 2, 3 and the password is 21: 1 then 3 makes 13, which is cleared and stays
        // shut; 2 then 1 opens, and a later press is ignored.
        M(k[2]); Shut(); Assert.Equal("", d.showText.text);
        M(k[1], k[0]); Opened(); Assert.Equal("21", d.showText.text);
        M(k[1]); Assert.Equal("21", d.showText.text);
    }

    [Fact]
    public void MoveToOpenOpensOnItsOrderAndSendsAWrongOneBack()
    {
        var p = Move();
        // Pieces fill the places in click order: A goes to x 100, then B to 200 makes ab, not ba,
        // so both go back to their built places.
        C(p[0]); At(p[0], 100, 0);
        C(p[1]); Shut(); At(p[0], 0, 50); At(p[1], 10, 50);
        C(p[1], p[0]); Opened(); At(p[1], 100, 0); At(p[0], 200, 0);
    }

    [Fact]
    public void MissingNeededStepKeepsEachDoorShut()
    {
        // Every door gets the need gone, a step never added, plus the entry that opens it in its
        // own test; each must stay shut.
        var p = Pic("gone"); C(p[0], p[1], p[1]); Shut();
        var a = Rot("gone"); M(a, a); Shut();
        var b = Abacus("gone"); C(b[0], b[0], b[1]); Shut(); At(b[0], 20, 0);
        var f = Radios("gone"); C(f, f, f); Shut();
        // Each digit shows 1 after one click, so the entry is right and only the missing step
        // keeps it shut.
        var n = Num(L("1"), false, "gone"); C(n[0], n[1]); Shut(); Assert.Equal("11", Text(n[0]) + Text(n[1]));
        var c = Colour("gone"); C(c[0], c[1], c[1]); Shut();
        // A clicked key is expected to stop taking rays while the entry is built, and to take them
        // again once the refused entry is cleared.
        var d = Keypad(false, "gone"); C(d.keys[1]); Assert.False(d.keys[1].GetComponent<Image>().raycastTarget);
        C(d.keys[0]); Shut(); Assert.Equal("", d.showText.text); Assert.True(d.keys[1].GetComponent<Image>().raycastTarget);
        var m = Move("gone"); C(m[1], m[0]); Shut(); At(m[1], 10, 50);
        c = Colour("have"); Steps.AddStep("have"); C(c[0], c[1], c[1]); Opened();
    }

    [Fact]
    public void UsingToolCombineTakesEachToolThenRunsItsFinalTargets()
    {
        var u = Room<UsingToolCombine>();
        var s = G(Img("Part0"), Img("Part1")); s.ForEach(g => g.SetActive(false));
        u.usingToolNames = L("Key", "Oil"); u.openTars = s; u.step_Add = "ok";
        u.closeTars = G(); u.finalOpenTars = G(R.Find("Open").gameObject); u.finalCloseTars = G(R.Find("Shut").gameObject);
        Go();
        foreach (var t in new[] { "Nail", "Key", "Oil" }) Tools.InitTool(t, t, ToolType.Untagged, 1);
        // Nail is the wrong tool, so the click shows no part. Key shows the first part and leaves
        // the tool bar. Oil, the last, runs the final targets and removes the Door.
        Tool("Nail"); C(u.gameObject); Assert.False(s[0].activeSelf);
        Tool("Key"); C(u.gameObject); Shut(); Assert.True(s[0].activeSelf); Assert.Null(Tools.ToolRoot.Find("Key"));
        Tool("Oil"); C(u.gameObject); Opened(); Assert.True(s[1].activeSelf);
        Assert.Null(R.Find("Door")); Assert.Contains("Mains/S1/R/Door", GameSave.instance.df.deletePath);
        Assert.Equal(new[] { "Nail" }, GameSave.instance.df.toolsHaving);
    }

    [Fact]
    public void PutPicsWithToolsTakesOneToolTwiceInOrder()
    {
        var u = Room<PutPicsWithTools>();
        var s = G(Img("Part0"), Img("Part1")); s.ForEach(g => g.SetActive(false));
        // SameTool with the names Key, Key lets the one Key tool, made with 2, serve both steps.
        u.usingToolNames = L("Key", "Key"); u.SameTool = true; u.openTars = s; u.step_Add = "ok";
        u.finalOpenTars = G(R.Find("Open").gameObject); u.finalCloseTars = G(R.Find("Shut").gameObject);
        Go();
        Tools.InitTool("Key", "Key", ToolType.Untagged, 2);
        C(u.gameObject); Assert.False(s[0].activeSelf);
        Tool("Key"); C(u.gameObject); Shut(); Assert.True(s[0].activeSelf); Assert.False(s[1].activeSelf);
        // After one use the Key tool stays, with useTimes 1; the second use removes it.
        Assert.Equal(1, Tools.ToolRoot.Find("Key").GetComponent<ClickOnTools>().useTimes);
        C(u.gameObject); Opened(); Assert.True(s[1].activeSelf);
        Assert.Null(Tools.ToolRoot.Find("Key")); Assert.Null(R.Find("Door"));
        Assert.Contains("Mains/S1/R/Door", GameSave.instance.df.deletePath);
    }
}
