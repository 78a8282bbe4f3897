// The engine's part of the game, as the Unity editor's scenes and prefabs would hold it: scene 0 (the menu) and
// scene 1 (the game) with the objects, inspector values and button wiring the scripts look up, and the prefabs
// and resources they load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds scenes, prefabs and resources through Host. Builders run when Host loads a scene; their
/// roots stay inactive until Show.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Base for every network address set below, so the game only talks to this local server.
    /// </summary>
    const string Server = "http://127.0.0.1:8765/";
    /// <summary>
    /// Roots made by the running builder, held here until Show activates them.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// Prefabs and resources are made once here; the two scene builders are only handed to Host,
    /// which runs them when it loads that scene.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(0, MenuScene);
        Host.RegisterScene(1, GameScene);
        // Registers one image prefab per name under a path like "S1/S1", the path the scripts load
        // it by.
        foreach (var s in new[] { "S1", "S2", "S3", "S4", "S5", "S6", "Y7" }) Prefab(s + "/" + s, typeof(Image));
        Child(Prefab("Tools/Tool", typeof(Image), typeof(ClickOnTools)).transform, "Icon", typeof(Image));
        Prefab("UsingThings/Papers", typeof(Image));
        var gold = Prefab("CreateGoldPanel", typeof(Image)).transform;
        Child(Child(gold, "Getting").transform, "Count", typeof(Text));
        Btn(gold, "Video");
        Child(Btn(gold, "PJ").transform, "Text", typeof(Text));
        Btn(Child(gold, "Panel", typeof(Image)).transform, "Close");
        Btn(Child(Prefab("noVideoPanel", typeof(Image)).transform, "Panel", typeof(Image)).transform, "close");
        var dialogue = Prefab("DialogueMask", typeof(Image), typeof(DialogueControl)).GetComponent<DialogueControl>();
        // DialogueControl uses its order values as indexes into this list, so with these two
        // speakers every order entry must be 0 or 1.
        dialogue.speakers = new List<Text> { Child(dialogue.transform, "Speaker0", typeof(Text)).GetComponent<Text>(), Child(dialogue.transform, "Speaker1", typeof(Text)).GetComponent<Text>() };
        Prefab("NetWorkRequest", typeof(Image));
        // The prefab's own button sends the player back through PanelManager.UnLoadScenes, with no
        // scene wiring needed.
        Prefab("BackToMain", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(PanelManager.UnLoadScenes);
        Prefab("Em");
        Host.RegisterResource("AaWanWan", new Font { name = "AaWanWan" });
    }

    static void MenuScene()
    {
        // The static addresses are set before any root is shown, so the scripts see the local
        // server from their first Awake.
        NetworkManager.timeAddress = Server;
        NetworkManager.ipAddress = Server + "ip";
        NetworkManager.locationAddress = Server + "xml/";
        var canvas = Root("Canvas").transform;
        var panel = Child(canvas, "Panel", typeof(Menu)).transform;
        var menu = panel.GetComponent<Menu>();
        menu.SM = Child(panel, "SM").transform;
        Btn(menu.SM, "Play");
        var rotate = Child(canvas, "Rotate", typeof(Image), typeof(DoRotate));
        // Rotate starts inactive and only the ADS button turns it on; until then DoRotate.Awake
        // has not run, so DoRotate.instance is null and HideRotate does nothing.
        rotate.SetActive(false);
        Btn(menu.SM, "ADS", () => rotate.SetActive(true));
        menu.blackBG = Child(panel, "blackBG", typeof(Image));
        menu.LC = Child(panel, "LC").transform;
        // Four level buttons L1 to L4, each with a Buy child that starts hidden, handed to Menu in
        // that order.
        var levels = Enumerable.Range(1, 4).Select(i => Btn(menu.LC, "L" + i).transform).ToArray();
        foreach (var l in levels) Child(l, "Buy", typeof(Image)).SetActive(false);
        menu.L1 = levels[0]; menu.L2 = levels[1]; menu.L3 = levels[2]; menu.L4 = levels[3];
        menu.Close = Btn(menu.LC, "Close").transform;
        menu.unLockText = Child(panel, "unLockText", typeof(Image));
        Btn(menu.unLockText.transform, "Close");
        Btn(menu.unLockText.transform, "Buy");
        menu.unLockText.SetActive(false);

        var more = Child(panel, "MoreGames", typeof(GetMoreGameInfo), typeof(CreateMoreGameInfo));
        more.GetComponent<GetMoreGameInfo>().serverAddress = Server + "new_eescape_room/";
        var create = more.GetComponent<CreateMoreGameInfo>();
        create.moreGamePre = Prefab("MoreGame", typeof(Image), typeof(Button));
        create.content = Child(more.transform, "Content").transform;
        create.loading = Child(more.transform, "Loading", typeof(Text)).GetComponent<Text>();
        // The loading text starts hidden.
        create.loading.gameObject.SetActive(false);

        var sounds = Root("SoundsManager", typeof(AudioSource), typeof(SoundsManager)).GetComponent<SoundsManager>();
        sounds.audiosource = sounds.GetComponent<AudioSource>();
        sounds.audiosource.clip = new AudioClip { name = "Music" };
        // Reflection gives every public AudioClip field of SoundsManager its own clip named after
        // the field, so no sound field is left null.
        foreach (var f in typeof(SoundsManager).GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(sounds, new AudioClip { name = f.Name });
        Root("SaveBuy", typeof(SaveBuy));
        var pj = Root("PJSwitch", typeof(PJSwitch)).GetComponent<PJSwitch>();
        pj.switchID = "103";
        pj.configAddress = Server + "getgameinfo.php?gameid=";
        pj.pjAddress = Server + "review.html";
        pj.moreGameAddress = Server + "games/";
        // Tips.xml is read from the program's folder while the scene is built; if it is absent,
        // File.ReadAllText throws and the scene does not finish building.
        Root("ReadXml", typeof(ReadXml)).GetComponent<ReadXml>().ta = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Tips.xml")));
        Root("EventSystem", typeof(EventSystem));
        Show();
    }

    static void GameScene()
    {
        var canvas = Root("Canvas", typeof(GameStart), typeof(GameSave), typeof(EachSecondsDo));
        // Six sprites named VagueMain1 to VagueMain6 for GameStart.
        canvas.GetComponent<GameStart>().vagueMains = Enumerable.Range(1, 6).Select(i => new Sprite { name = "VagueMain" + i }).ToList();
        var panel = Child(canvas.transform, "Panel").transform;
        Child(panel, "Mains");
        Child(Child(panel, "Secondary").transform, "VagueMain", typeof(Image)).SetActive(false);
        var usingRoot = Child(panel, "Using");
        Child(usingRoot.transform, "UsingBG", typeof(Image));
        usingRoot.SetActive(false);
        // These panels are built hidden; the scripts show them when needed.
        foreach (var n in new[] { "TipsRoot", "ShopRoot", "noVideoRoot" }) Child(panel, n).SetActive(false);
        Btn(panel, "BackToMain", PanelManager.UnLoadScenes).SetActive(false);
        var bag = Btn(panel, "Bag");
        var tools = Child(panel, "Tools", typeof(Tools)).GetComponent<Tools>();
        bag.GetComponent<Button>().onClick.AddListener(tools.ShowToolPanel);
        tools.rightTool = tools.transform;
        // rightTool is the Tools object itself, squashed to zero width so the panel starts
        // collapsed until the Bag button calls ShowToolPanel.
        tools.rightTool.localScale = new Vector3(0f, 1f, 1f);
        Child(Child(tools.transform, "Viewport").transform, "Content");
        tools.hide = Btn(tools.transform, "hide").transform;
        tools.readingGlass = Btn(tools.transform, "readingGlass", tools.ReadTool).transform;
        tools.readingGlass.gameObject.SetActive(false);
        // GetCreateGold is added to the Shop button itself, whose click opens the gold panel.
        var shop = Btn(panel, "Shop").AddComponent<GetCreateGold>();
        shop.GetComponent<Button>().onClick.AddListener(shop.ShowCreateGoldPanel);
        // UIDO sets its instance on this object in Awake and writes the saved "Counts" value into
        // the Text beside it.
        Child(panel, "Gold", typeof(Text), typeof(UIDO));
        Root("EventSystem", typeof(EventSystem));
        Show();
    }

    // Roots are built inactive, so Awake and OnEnable run once Show activates them with their fields set.
    static GameObject Root(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return Add(go, components);
    }

    /// <summary>
    /// Activating the roots in build order runs their Awake and OnEnable. Clearing the list lets
    /// the next scene's builder start fresh.
    /// </summary>
    static void Show()
    {
        foreach (var go in roots) go.SetActive(true);
        roots.Clear();
    }

    static GameObject Prefab(string path, params Type[] components)
    {
        return Add(Host.NewPrefab(path), components);
    }

    /// <summary>
    /// SetParent with false keeps the child's local position, rotation and scale as created rather
    /// than preserving its world values.
    /// </summary>
    static GameObject Child(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return Add(go, components);
    }

    /// <summary>
    /// Every button gets an Image as well as a Button; the click listener is optional.
    /// </summary>
    static GameObject Btn(Transform parent, string name, UnityAction onClick = null)
    {
        var go = Child(parent, name, typeof(Image), typeof(Button));
        if (onClick != null) go.GetComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    static GameObject Add(GameObject go, Type[] components)
    {
        foreach (var t in components) go.AddComponent(t);
        return go;
    }
}
