/*
 * Drives the menu scene and the level scene through Host clicks, key presses and simulated time,
 * and checks what each menu job and the shop leave behind. Every test starts from Game.Menu,
 * Game.Level or Game.Reset, so the engine and the scripts' statics begin at their first values,
 * and the assembly runs tests one at a time. Tests that need the local server call Game.Server
 * first. Waits on network or ad state use Host.WaitReal with a ten-second limit instead of the
 * simulated clock, because those results come from outside the frame loop.
 */
using System.Globalization;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scene's jobs, the level load and the shop, through the example's scenes.</summary>
public class MenuTests
{
    /// <summary>
    /// Advances one frame so that a load started by the last click or key has taken effect. It then
    /// returns the name of the active child of Mains. Single throws when none or more than one is
    /// active, so it also checks that exactly one level is shown.
    /// </summary>
    static string Level()
    {
        Host.Frame();
        return Game.Find("Mains").Cast<Transform>().Single(t => t.gameObject.activeSelf).name;
    }

    [Fact]
    public void PlayStartsTheLevelAfterTheLastOnePassed()
    {
        // With no LevelPass saved, Play is expected to open S1.
        Game.Menu();
        Assert.True(Host.Click("/Canvas/Panel/SM/Play"));
        Assert.Equal("S1", Level());

        // The menu is reset again before LevelPass is set, so the click reads only this value. The
        // expected level is LevelPass + 1, so 2 gives 3 and S3.
        Game.Menu();
        PlayerPrefs.SetInt("LevelPass", 2);
        Host.Click("/Canvas/Panel/SM/Play");
        Assert.Equal(3, GameStart.level);
        Assert.Equal("S3", Level());
    }

    [Fact]
    public void LevelButtonsStartTheirLevelsAndCloseTweensThemBack()
    {
        // Each of L1 to L4 starts from a fresh menu, because a level click leaves the menu scene.
        for (int i = 1; i <= 4; i++)
        {
            Game.Menu();
            Host.Click("/Canvas/Panel/LC/L" + i);
            Assert.Equal("S" + i, Level());
        }
        Game.Menu();
        var l1 = GameObject.Find("/Canvas/Panel/LC/L1").transform;
        var start = l1.position;
        // L1 is moved away and SM hidden first, so the test can see Close tween L1 back to its
        // start and show SM again. Half a simulated second is expected to finish the tween and
        // remove LC and blackBG.
        l1.position = new Vector3(5, 5);
        GameObject.Find("/Canvas/Panel/SM").SetActive(false);
        Host.Click("/Canvas/Panel/LC/Close");
        Host.Wait(0.5f);
        Assert.Equal(start, l1.position);
        Assert.Null(GameObject.Find("/Canvas/Panel/LC"));
        Assert.Null(GameObject.Find("/Canvas/Panel/blackBG"));
        Assert.NotNull(GameObject.Find("/Canvas/Panel/SM"));
    }

    [Fact]
    public void DebugKeysClearTheSaveAndStartLevels()
    {
        // The step is added while level 1 is loaded, so it belongs to level 1's save (Y1). Going
        // back to the menu and pressing R is expected to delete that pref and forget the step.
        Game.Level(1);
        Steps.AddStep("S1Door");
        Host.LoadScene(0);
        Host.Frame();
        Host.Press(KeyCode.R);
        Assert.False(PlayerPrefs.HasKey("Y1"));
        Assert.False(Steps.CheckStep("S1Door"));

        // Keys A to F map in order to levels 1 to 6. Each key is pressed on a fresh menu.
        var keys = new[] { (KeyCode.A, "S1"), (KeyCode.B, "S2"), (KeyCode.C, "S3"), (KeyCode.D, "S4"), (KeyCode.E, "S5"), (KeyCode.F, "S6") };
        foreach (var (key, level) in keys)
        {
            Game.Menu();
            Host.Press(key);
            Assert.Equal(level, Level());
        }
    }

    [Fact]
    public void TheTipsWorkbookIsReadByLevelIndexAndLanguage()
    {
        Game.Menu();
        // The menu scene fills ReadXml.tipsAll. Each key runs the level number and the tip index
        // together, followed by a language name, and the same digits appear once per language.
        Assert.Equal("The first tip of level 1.", ReadXml.tipsAll["11美国"]);
        Assert.Contains("11中国", ReadXml.tipsAll.Keys);
        Assert.Contains("11日本", ReadXml.tipsAll.Keys);
    }

    /// <summary>M8, M9: the list's config ends with a newline, and its last game has no image on the server (a blank button).</summary>
    [Fact]
    public void TheServersConfigTurnsTheReviewSwitchOnAndTheMoreGamesListLeavesThisGameOut()
    {
        // Log is taken after the menu loads but before the clicks, so the OpenURL lines printed by
        // the clicks land in this writer.
        Game.Server();
        Game.Menu();
        var log = Game.Log();
        // Both addresses are expected to be set as soon as the menu's first frame has run, before
        // any wait.
        Assert.Equal("http://127.0.0.1:8765/review.html", UIDO.pjAddress);
        Assert.Equal("http://127.0.0.1:8765/games/", UIDO.moreGameAddress);
        // Polls in real time for up to 10 s until the review switch is on and the list request has
        // finished. One more frame then lets the buttons be built from the result.
        Assert.True(Host.WaitReal(() => PJSwitch.switchOpen && GetMoreGameInfo.requestFinish, 10));
        Host.Frame();

        var games = GameObject.Find("/Canvas/Panel/MoreGames/Content").transform;
        // Three buttons are expected. Child 1 carries an 8-pixel-wide image, and both clicks open
        // their game's page, which shows up as an OpenURL line.
        Assert.Equal(3, games.childCount);
        Assert.Equal(8, games.GetChild(1).GetComponent<Image>().sprite.texture.width);
        Assert.Null(games.GetChild(2).GetComponent<Image>().sprite);
        Assert.Null(GameObject.Find("/Canvas/Panel/MoreGames/Loading"));
        Host.Click(games.GetChild(1).gameObject);
        Assert.Contains("OpenURL: http://127.0.0.1:8765/games/b.html", log.ToString());
        Host.Click(games.GetChild(2).gameObject);
        Assert.Contains("OpenURL: http://127.0.0.1:8765/games/d.html", log.ToString());
    }

    [Fact]
    public void SoundsOutliveTheMenuAndPlayEachNamedClip()
    {
        Game.Menu();
        // The instance taken in the menu must be the same object after Play loads the level scene,
        // and its source must still be playing.
        var sounds = SoundsManager.instance;
        Host.Click("/Canvas/Panel/SM/Play");
        Assert.Same(sounds, SoundsManager.instance);
        Assert.True(sounds.audiosource.isPlaying);
        // Pairs each static play method with the clip it is expected to put on the shared
        // audiosource. Each pair is checked right after its own call, so only the latest clip
        // counts.
        var plays = new (System.Action, AudioClip)[]
        {
            (SoundsManager.PlaySound_Pick, sounds.Pick), (SoundsManager.PlaySound_LoadPanel, sounds.LoadPanel), (SoundsManager.PlaySound_PutOrDoor, sounds.Put),
            (SoundsManager.PlaySound_Key, sounds.KeySound), (SoundsManager.PlaySound_UseTool, sounds.InvokeTool), (SoundsManager.PlaySound_OpenTool, sounds.OpenTool),
            (SoundsManager.PlaySound_Back, sounds.Back), (SoundsManager.PlaySound_OpenDoor, sounds.OpenDoor), (SoundsManager.PlaySound_Congratulation, sounds.Congratulations),
            (SoundsManager.PLaySound_Bubble, sounds.Bubble)
        };
        foreach (var (play, clip) in plays)
        {
            play();
            Assert.Same(clip, sounds.audiosource.clip);
        }
    }

    [Fact]
    public void GameStartLoadsTheLevelsPrefabAndItsBackground()
    {
        // Levels 1 to 6 show S<n> with the VagueMain<n> sprite behind them. Level 7 shows Y7, and
        // its background is not checked.
        for (int level = 1; level <= 7; level++)
        {
            Game.Level(level);
            Assert.Equal(level == 7 ? "Y7" : "S" + level, Level());
            if (level < 7) Assert.Equal("VagueMain" + level, Game.Find("Secondary/VagueMain").GetComponent<Image>().sprite.name);
        }
        Assert.True(Host.WaitReal(() => Advertisement.isInitialized, 10));
    }

    [Fact]
    public void TheShopGrantsCoinsForAVideoAndOpensTheReviewPage()
    {
        Game.Level(1);
        // On load, the Gold text is expected to show the saved Counts.
        Assert.Equal(PlayerPrefs.GetInt("Counts").ToString(), Game.Find("Gold").GetComponent<Text>().text);
        var log = Game.Log();
        // Counts is changed before the shop opens, so opening the shop is what refreshes Gold to
        // "5".
        PlayerPrefs.SetInt("Counts", 5);
        Host.Click("/Canvas/Panel/Shop");
        var shop = Game.Find("ShopRoot/CreateGoldPanel");
        Assert.True(shop.gameObject.activeInHierarchy);
        Assert.Equal("5", Game.Find("Gold").GetComponent<Text>().text);
        // With the review switch off, the PJ button shows the PJToIfYouLike text.
        Assert.Equal(Language.PJToIfYouLike(), shop.Find("PJ/Text").GetComponent<Text>().text);

        // The reward is expected to set Counts to 999999999 outright rather than add to it. After
        // 0.6 s the close tween has hidden ShopRoot.
        Assert.True(Host.WaitReal(() => Advertisement.IsReady("rewardedVideo"), 10));
        Host.Click(shop.Find("Video").gameObject);
        Assert.Equal(999999999, PlayerPrefs.GetInt("Counts"));
        Host.Wait(0.6f);
        Assert.False(Game.Find("ShopRoot").gameObject.activeSelf);

        // The switch and review address are set by hand, under ja-JP. The reopened PJ button then
        // shows PJToGetCoins. Clicking it adds 5 to Counts and opens the review page, and the
        // button is gone one frame later.
        PJSwitch.switchOpen = true;
        UIDO.pjAddress = "http://127.0.0.1:8765/review.html";
        CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
        Host.Click("/Canvas/Panel/Shop");
        Assert.Equal(Language.PJToGetCoins(), shop.Find("PJ/Text").GetComponent<Text>().text);
        Host.Click(shop.Find("PJ").gameObject);
        Assert.Equal(999999999 + 5, PlayerPrefs.GetInt("Counts"));
        Assert.Contains("OpenURL: http://127.0.0.1:8765/review.html", log.ToString());
        Host.Frame();
        Assert.Null(shop.Find("PJ"));

        // The panel's own Close button hides CreateGoldPanel once its 0.6 s tween ends.
        Host.Click(shop.Find("Panel/Close").gameObject);
        Host.Wait(0.6f);
        Assert.False(shop.gameObject.activeSelf);
    }

    [Fact]
    public void WithNoVideoReadyTheShopOpensTheNoVideoPopup()
    {
        Game.Reset();
        // The default reward-video logic is cleared before the level scene loads, so no video can
        // be offered and the Video button is expected to open noVideoPanel.
        ADLogicInfo.Instance.DefaultLogic.RewardVideoLogic.Clear();
        Host.LoadScene(1);
        Host.Frame();
        Host.Click("/Canvas/Panel/Shop");
        Assert.True(Host.WaitReal(() => Advertisement.isInitialized, 10));
        Host.Click(Game.Find("ShopRoot/CreateGoldPanel/Video").gameObject);
        var popup = Game.Find("noVideoRoot/noVideoPanel");
        Assert.True(popup.gameObject.activeInHierarchy);
        // The popup's close button hides noVideoRoot after 0.6 s.
        Host.Click(popup.Find("Panel/close").gameObject);
        Host.Wait(0.6f);
        Assert.False(Game.Find("noVideoRoot").gameObject.activeSelf);
    }
}
