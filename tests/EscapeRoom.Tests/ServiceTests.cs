/*
 * Tests drive the store, the ads and the network lookups through their static entry points, then
 * check PlayerPrefs, the SaveBuy record, the spinner or the captured log. Each test first puts the
 * game into a known state with Game.Menu, Game.Reset or Game.Server. A purchase is refused unless
 * UnityPurchasing.LetNextPurchaseThrough was called just before it, so the refusal tests and the
 * grant test start from the same counts. Asynchronous results are awaited by polling with
 * Host.WaitReal, which takes a limit in seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The store, the ads and the network calls, which need no game scene.</summary>
public class ServiceTests
{
    /// <summary>
    /// Builds a GameObject with a DoRotate component, so a buy call has a spinner to hide.
    /// </summary>
    static GameObject Spinner() { return new GameObject("Spinner", typeof(DoRotate)); }

    [Fact]
    public void RemoveAdsIsRefusedByTheStoreAndHidesTheSpinner()
    {
        Game.Menu();
        // Transform.Find also reaches inactive children, which GameObject.Find would skip.
        var spinner = GameObject.Find("/Canvas").transform.Find("Rotate").gameObject;
        Assert.True(Host.Click("/Canvas/Panel/SM/ADS"));
        // The click must make this menu object the DoRotate instance and then hide it.
        Assert.Same(spinner, DoRotate.instance.gameObject);
        Assert.False(spinner.activeSelf);
        // 6 is the value a granted ad removal writes, as the grant test shows.
        Assert.NotEqual(6, PlayerPrefs.GetInt("ADS"));
        Assert.Empty(SaveBuy.instance.GetBuys());
    }

    [Fact]
    public void BuyCallsOnlyHideTheSpinnerBeforeTheStoreIsReadyAndAreRefusedAfter()
    {
        Game.Menu();
        var spinner = Spinner();
        PurchaseProcess.BuyGolds();
        Assert.False(spinner.activeSelf);
        // The buy call above ran without creating the purchase object; reading instance on the
        // next line creates it, with its controller.
        Assert.Null(AndroidPurchase._instance);

        Assert.NotNull(AndroidPurchase.instance.controller);
        Action[] buys = { () => PurchaseProcess.BuyLevelTips(1), () => PurchaseProcess.BuyLevelTips(6), PurchaseProcess.BuyAllTips, PurchaseProcess.BuyGolds };
        foreach (var buy in buys)
        {
            // The spinner is shown again before each call, so each call's hiding is checked on its
            // own.
            spinner.SetActive(true);
            buy();
            Assert.False(spinner.activeSelf);
        }
        Assert.Equal(0, Enumerable.Range(1, 6).Sum(i => PlayerPrefs.GetInt("TipsG" + i)));
        // Counts keeps its starting 999999999; the grant test adds 20 to the same value.
        Assert.Equal(999999999, PlayerPrefs.GetInt("Counts"));
        Assert.Empty(SaveBuy.instance.GetBuys());
    }

    [Fact]
    public void PurchasesTheStoreLetsThroughAreGrantedAndRecorded()
    {
        Game.Menu();
        Action[] buys = { PurchaseProcess.BuyAD, () => PurchaseProcess.BuyLevelTips(2), PurchaseProcess.BuyGolds };
        foreach (var buy in buys)
        {
            // Each purchase needs its own pass; one pass lets through only the next buy.
            UnityPurchasing.LetNextPurchaseThrough();
            buy();
        }
        Assert.Equal(6, PlayerPrefs.GetInt("ADS"));
        Assert.Equal(6, PlayerPrefs.GetInt("TipsG2"));
        Assert.Equal(0, PlayerPrefs.GetInt("TipsG1"));
        Assert.Equal(999999999 + 20, PlayerPrefs.GetInt("Counts"));

        UnityPurchasing.LetNextPurchaseThrough();
        PurchaseProcess.BuyAllTips();
        Assert.All(Enumerable.Range(1, 6), i => Assert.Equal(6, PlayerPrefs.GetInt("TipsG" + i)));
        // BuyAllTips records TipsG1 to TipsG6 even though TipsG2 was already bought, so duplicates
        // stay in order.
        Assert.Equal(new[] { "ADS", "TipsG2", "TipsG1", "TipsG2", "TipsG3", "TipsG4", "TipsG5", "TipsG6" }, SaveBuy.instance.GetBuys());
        Assert.Contains("TipsG6", PlayerPrefs.GetString("SaveBuy"));
    }

    [Fact]
    public void AdsFallBackToTheDefaultSetupAndGrantARewardOnce()
    {
        // Game.Reset starts no server, so the ads take the default setup; the log shows it.
        Game.Reset();
        var log = Game.Log();
        var ads = ADManager.Instance;
        ads.ShowIntersect();
        Assert.True(Host.WaitReal(() => log.ToString().Contains("显示Unity插页"), 10));
        Assert.Contains("使用默认广告逻辑", log.ToString());

        int rewards = 0;
        ads.ShowRewardVideo(() => rewards++);
        Assert.True(Host.WaitReal(() => rewards == 1, 5));
        // A further finish call must not pay the reward a second time.
        ads.OnRewardVideoFinish();
        Assert.Equal(1, rewards);

        ads.ShowBanner();
        Assert.True(Host.WaitReal(() => Advertisement.Banner.isShowing, 5));
        ads.HideBanner();
        Assert.False(Advertisement.Banner.isShowing);
    }

    [Fact]
    public void ThroughTheMenuTheServicesStandInGivesTheCnSetupServedByPangleAndTheTime()
    {
        // The server starts before the log and the menu, so the menu's startup lookups reach it.
        Game.Server();
        var log = Game.Log();
        Game.Menu();
        var ip = NetworkManager.GetIP();
        var time = NetworkManager.GetTimeAsync();
        Assert.True(Host.WaitReal(() => ip.IsCompleted && time.IsCompleted, 10));
        Assert.Equal("127.0.0.1", ip.Result);
        // The server's time must be within 60 seconds of UTC now.
        Assert.InRange((time.Result.ToUniversalTime() - DateTime.UtcNow).TotalSeconds, -60, 60);
        var code = NetworkManager.GetLocationCode(ip.Result);
        Assert.True(Host.WaitReal(() => code.IsCompleted, 10));
        Assert.Equal("CN", code.Result);

        int rewards = 0;
        ADManager.Instance.ShowRewardVideo(() => rewards++);
        Assert.True(Host.WaitReal(() => rewards == 1, 10));
        ADManager.Instance.ShowIntersect();
        Assert.True(Host.WaitReal(() => log.ToString().Contains("显示穿山甲插页"), 5));
        Assert.Contains("判断地区：CN", log.ToString());
        Assert.Contains("显示穿山甲激励视频", log.ToString());
        // No Unity ad path may run once the CN setup is chosen.
        Assert.DoesNotContain("Unity", log.ToString());
    }

    [Fact]
    public void NetworkCallsGiveTheirErrorAnswersWithNoNetwork()
    {
        Game.Reset();
        var ip = NetworkManager.GetIP();
        var code = NetworkManager.GetLocationCode("localhost");
        var time = NetworkManager.GetTimeAsync();
        // With no server, each call must complete within 60 seconds and give its error value: an
        // empty string or DateTime.MinValue.
        Assert.True(Host.WaitReal(() => ip.IsCompleted && code.IsCompleted && time.IsCompleted, 60));
        Assert.Equal(string.Empty, ip.Result);
        Assert.Equal(string.Empty, code.Result);
        Assert.Equal(DateTime.MinValue, time.Result);
    }
}
