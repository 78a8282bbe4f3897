// Stand-in for TTAdsMgr, the game's wrapper of the Pangle (穿山甲) ad SDK: every ad is ready and
// plays nothing; the shows end in the ADManager callbacks the SDK would make. Compiled into the
// game's assembly, because it calls ADManager.
public class TTAdsMgr
{
    public static TTAdsMgr Create()
    {
        return new TTAdsMgr();
    }

    public bool IsRewardAdLoadReady()
    {
        return true;
    }

    public bool IsBannerLoadReady()
    {
        return true;
    }

    public bool IsInterstitialLoadReady2()
    {
        return true;
    }

    public void ShowRewardAd()
    {
        ADManager.Instance.OnRewardVideoFinish();
    }

    public void ShowIntertertalAd2()
    {
        ADManager.Instance.OnInterstitialClose();
    }

    public void ShowBannerAd()
    {
    }

    public void HideBannerAd()
    {
    }
}
