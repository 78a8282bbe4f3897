/*
 * Chooses ad providers by region and shows banner, interstitial and rewarded video ads through
 * whichever configured provider is ready first. The lazily created singleton runs Init from its
 * constructor. Init looks up a location code, picks the matching per-location logic or the
 * default, initializes each provider that logic names once, and builds one ordered list of
 * readiness checks per ad kind. The Show methods poll every 500 ms, first until isInit is set and
 * then until some provider in their list is ready, so list order sets provider priority. Per-kind
 * Loading flags turn away overlapping calls, and onReward carries the reward action from
 * ShowRewardVideo to the completion callbacks.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;

public class ADManager
{
    private TTAdsMgr TTAdsMgr;
    private Action onReward;
    private string locationCode;
    private bool isCn;
    private bool isInit;
    public bool GoogleBannerReady;
    public bool GoogleInterstitialReady;
    public bool GoogleRewardVideoReady;
    private bool BannerLoading;
    private bool BannerShowing;
    private bool InterstitialLoading;
    private bool RewardVideoLoading;
    private bool googleBannerRequested;
    private ADLogicInfo.ADLogic adLogic;
    /// <summary>
    /// Each list pairs a provider with a readiness check, kept in the order of the chosen logic.
    /// The Show methods pick the first entry whose check passes, so earlier entries win when
    /// several are ready.
    /// </summary>
    private List<KeyValuePair<ADLogicInfo.ADType, Func<bool>>> rewardReadyDic;
    private List<KeyValuePair<ADLogicInfo.ADType, Func<bool>>> bannerReadyDic;
    private List<KeyValuePair<ADLogicInfo.ADType, Func<bool>>> interstitialReadyDic;
    /// <summary>
    /// Records which provider the current banner came from, so HideBanner can hide it through that
    /// same provider.
    /// </summary>
    private ADLogicInfo.ADType showingBannerAdType;

    private static ADManager instance;
    /// <summary>
    /// The instance is created on first access, and that access also starts Init through the
    /// constructor.
    /// </summary>
    public static ADManager Instance
    {
        get
        {
            if (instance == null)
                instance = new ADManager();
            return instance;
        }
    }

    public ADManager()
    {
        Init();
    }

    private static void print(object message) => MonoBehaviour.print(message);

    /// <summary>
    /// Init runs as async void, so callers cannot await it; the Show methods poll isInit instead,
    /// and it is set only after every list below is built. A failed or empty location lookup falls
    /// back to DefaultLogic unless a location entry itself uses an empty code.
    /// </summary>
    public async void Init()
    {
        if (!isInit)
        {
            print("广告初始化");
            // With no location-based logic configured, the network lookup is skipped entirely.
            if (ADLogicInfo.Instance.LocationBasedLogic.Count == 0)
            {
                locationCode = string.Empty;
            }
            else
            {
                try
                {
                    locationCode = await GetLocation();
                }
                catch (Exception)
                {
                    locationCode = string.Empty;
                }
            }

            print("判断地区：" + (locationCode == string.Empty ? "失败\n使用默认广告逻辑" : locationCode));


            if (ADLogicInfo.Instance.LocationBasedLogic.Any(n => n.LocationCode == locationCode))
            {
                adLogic = ADLogicInfo.Instance.LocationBasedLogic.First(n => n.LocationCode == locationCode).Logic;
            }
            else
            {
                adLogic = ADLogicInfo.Instance.DefaultLogic;
            }

            // Union removes duplicates, so a provider named for several ad kinds is initialized
            // only once. For example, banner [Unity] and interstitial [Unity, 穿山甲] give Unity and
            // then 穿山甲.
            foreach (var item in adLogic.BannerLogic.Union(adLogic.InterstitialLogic).Union(adLogic.RewardVideoLogic).ToList())
            {
                switch (item)
                {
                    case ADLogicInfo.ADType.Unity:
                        InitUnityAd();
                        break;
                    case ADLogicInfo.ADType.穿山甲:
                        InitTTAd();
                        break;
                }
            }

            rewardReadyDic = new List<KeyValuePair<ADLogicInfo.ADType, Func<bool>>>();
            foreach (var item in adLogic.RewardVideoLogic)
            {
                switch (item)
                {
                    case ADLogicInfo.ADType.Unity:
                        rewardReadyDic.Add(new KeyValuePair<ADLogicInfo.ADType, Func<bool>>(item, () => Advertisement.IsReady("rewardedVideo")));
                        break;
                    case ADLogicInfo.ADType.穿山甲:
                        // The lambda reads the TTAdsMgr field when it is invoked, so it uses the
                        // instance that InitTTAd created above.
                        rewardReadyDic.Add(new KeyValuePair<ADLogicInfo.ADType, Func<bool>>(item, () => TTAdsMgr.IsRewardAdLoadReady()));
                        break;
                }
            }

            bannerReadyDic = new List<KeyValuePair<ADLogicInfo.ADType, Func<bool>>>();
            foreach (var item in adLogic.BannerLogic)
            {
                switch (item)
                {
                    case ADLogicInfo.ADType.Unity:
                        bannerReadyDic.Add(new KeyValuePair<ADLogicInfo.ADType, Func<bool>>(item, () => Advertisement.IsReady("banner")));
                        break;
                    case ADLogicInfo.ADType.穿山甲:
                        bannerReadyDic.Add(new KeyValuePair<ADLogicInfo.ADType, Func<bool>>(item, () => TTAdsMgr.IsBannerLoadReady()));
                        break;
                }
            }

            interstitialReadyDic = new List<KeyValuePair<ADLogicInfo.ADType, Func<bool>>>();
            foreach (var item in adLogic.InterstitialLogic)
            {
                switch (item)
                {
                    case ADLogicInfo.ADType.Unity:
                        interstitialReadyDic.Add(new KeyValuePair<ADLogicInfo.ADType, Func<bool>>(item, () => Advertisement.IsReady("interstitial")));
                        break;
                    case ADLogicInfo.ADType.穿山甲:
                        interstitialReadyDic.Add(new KeyValuePair<ADLogicInfo.ADType, Func<bool>>(item, () => TTAdsMgr.IsInterstitialLoadReady2()));
                        break;
                }
            }

            print("广告初始化成功");
            isInit = true;
        }
    }

    private void InitTTAd()
    {
        print("初始化穿山甲广告");
        TTAdsMgr = global::TTAdsMgr.Create();
        print("穿山甲广告初始化成功");
    }

    private void InitUnityAd()
    {
        print("初始化Unity广告");
        Advertisement.Initialize(ADInfo.Instance.Unity_Ad_GameId, false);
        print("Unity广告初始化成功");
    }

    /// <summary>
    /// Each read calls the checks in list order until one passes, and an empty list gives false.
    /// These properties are only usable after Init completes, because the lists are null before
    /// that.
    /// </summary>
    public bool IsRewardVideoReady => rewardReadyDic.Any(n => n.Value.Invoke());

    public bool IsBannerReady => bannerReadyDic.Any(n => n.Value.Invoke());

    public bool IsInterstitialReady => interstitialReadyDic.Any(n => n.Value.Invoke());

    public async void ShowBanner()
    {
        // Returns without showing anything when both isCn and GoogleBannerReady are set.
        if (isCn && GoogleBannerReady)
        {
            print("切换谷歌");
            return;
        }

        while (!isInit)
        {
            await Task.Delay(500);
            print("等待广告初始化");
        }

        // The chosen logic names no banner provider, so there is nothing to show.
        if (bannerReadyDic.Count == 0)
        {
            return;
        }

        print("开始显示banner广告");
        if (BannerLoading)
        {
            print("banner广告读取中，不能重复读取");
            return;
        }

        if (BannerShowing)
        {
            print("banner广告显示中，不能重复显示");
            return;
        }

        // Set before the wait so a second call during the wait returns early. The wait has no
        // timeout, so later calls are dropped until an ad becomes ready or HideBanner runs.
        BannerLoading = true;
        while (!IsBannerReady)
        {
            await Task.Delay(500);
            print("等待banner准备好");
        }
        // HideBanner during the wait cancels the show.
        if (!BannerLoading)
        {
            return;
        }

        // First re-runs the checks and takes the earliest ready entry in configured order.
        var firstBanner = bannerReadyDic.First(n => n.Value.Invoke());
        switch (firstBanner.Key)
        {
            case ADLogicInfo.ADType.Unity:
                Advertisement.Banner.Show("banner");
                showingBannerAdType = ADLogicInfo.ADType.Unity;
                print("显示Unitybanner");
                break;
            case ADLogicInfo.ADType.穿山甲:
                TTAdsMgr.ShowBannerAd();
                showingBannerAdType = ADLogicInfo.ADType.穿山甲;
                print("显示穿山甲banner");
                break;
        }

        // Clearing BannerLoading lets the next ShowBanner pass the loading guard, but
        // BannerShowing still blocks it until HideBanner runs.
        BannerShowing = true;
        BannerLoading = false;
    }

    /// <summary>
    /// Clearing BannerLoading first cancels a ShowBanner that is still waiting for readiness. The
    /// actual hide happens only if a banner was shown.
    /// </summary>
    public void HideBanner()
    {
        BannerLoading = false;
        if (BannerShowing)
        {
            switch (showingBannerAdType)
            {
                case ADLogicInfo.ADType.Unity:
                    Advertisement.Banner.Hide(false);
                    print("隐藏Unitybanner");
                    break;
                case ADLogicInfo.ADType.穿山甲:
                    TTAdsMgr.HideBannerAd();
                    print("隐藏穿山甲banner");
                    break;
            }
            BannerShowing = false;
        }
    }

    public void OnInterstitialClose()
    {
        print("插页关闭");
    }

    public async void ShowIntersect()
    {
        while (!isInit)
        {
            await Task.Delay(500);
            print("等待广告初始化");
        }

        if (interstitialReadyDic.Count == 0)
        {
            return;
        }

        print("开始显示插页广告");
        if (InterstitialLoading)
        {
            print("插页广告读取中，不能重复读取");
            return;
        }

        // Unlike the banner, nothing cancels this wait. The flag stays set until an interstitial
        // becomes ready, so calls made in between are dropped.
        InterstitialLoading = true;
        while (!IsInterstitialReady)
        {
            await Task.Delay(500);
            print("等待插页准备好");
        }

        var firstInterstitial = interstitialReadyDic.First(n => n.Value.Invoke());
        switch (firstInterstitial.Key)
        {
            case ADLogicInfo.ADType.Unity:
                Advertisement.Show("interstitial");
                print("显示Unity插页");
                break;
            case ADLogicInfo.ADType.穿山甲:
                TTAdsMgr.ShowIntertertalAd2();
                print("显示穿山甲插页");
                break;
        }
        InterstitialLoading = false;
    }

    /// <summary>
    /// This is Unity's result callback for rewarded video. Only a Finished result pays out; Skipped
    /// or Failed leaves onReward set until the next ShowRewardVideo replaces it.
    /// </summary>
    void HandleRewardVideoShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            print("unity激励视频完成");
            onReward?.Invoke();
            onReward = null;
        }
        print("unity激励视频关闭");
    }

    /// <summary>
    /// Pays out and clears the pending reward, so a second call for the same video does nothing.
    /// </summary>
    public void OnRewardVideoFinish()
    {
        print("激励视频完成");
        onReward?.Invoke();
        onReward = null;
    }

    public async void ShowRewardVideo(Action OnReward)
    {
        while (!isInit)
        {
            await Task.Delay(500);
            print("等待广告初始化");
        }

        if (rewardReadyDic.Count == 0)
        {
            return;
        }

        print("开始显示激励视频");
        if (RewardVideoLoading)
        {
            print("激励视频读取中，不能重复读取");
            return;
        }

        // The callback is stored only after the guards, so a call dropped as a duplicate does not
        // replace the pending reward.
        onReward = OnReward;
        RewardVideoLoading = true;
        while (!IsRewardVideoReady)
        {
            await Task.Delay(500);
            print("等待激励视频准备好");
        }

        var firstRV = rewardReadyDic.First(n => n.Value.Invoke());
        switch (firstRV.Key)
        {
            case ADLogicInfo.ADType.Unity:
                Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = HandleRewardVideoShowResult });
                print("显示Unity激励视频");
                break;
            case ADLogicInfo.ADType.穿山甲:
                TTAdsMgr.ShowRewardAd();
                print("显示穿山甲激励视频");
                break;
        }
        // The flag is cleared right after the show call, before the video ends. Reward delivery is
        // handled through onReward instead.
        RewardVideoLoading = false;
    }

    /// <summary>
    /// Returns an empty string on any failure. Retries happen only on carrier data: after the first
    /// GetIP, the loop condition i++ &lt; 10 passes for i = 0 through 9, giving up to ten retries
    /// and eleven calls in total. Any other reachability state returns empty at the first failure.
    /// </summary>
    private async Task<string> GetLocation()
    {
        var ip = await NetworkManager.GetIP();
        int i = 0;
        while (ip == string.Empty && i++ < 10)
        {
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                ip = await NetworkManager.GetIP();
            }
            else
            {
                return string.Empty;
            }
        }

        if (ip == string.Empty)
        {
            return string.Empty;
        }

        // Resets the counter so the location code lookup gets its own ten retries under the same
        // carrier-data rule.
        i = 0;
        var locationCode = await NetworkManager.GetLocationCode(ip);
        while (locationCode == string.Empty && i++ < 10)
        {
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                locationCode = await NetworkManager.GetLocationCode(ip);
            }
            else
            {
                return string.Empty;
            }
        }

        if (locationCode == string.Empty)
        {
            return string.Empty;
        }

        return locationCode;
    }
}
