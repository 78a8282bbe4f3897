using System.Collections.Generic;

/// <summary>
/// The ad setup ADManager reads: a default, and rules by region code that replace it. Each list
/// gives the providers of one ad kind in order of priority.
/// </summary>
public class ADLogicInfo
{
    private static ADLogicInfo instance;
    public static ADLogicInfo Instance
    {
        get
        {
            if (instance == null)
                instance = new ADLogicInfo();
            return instance;
        }
    }

    public ADLogic DefaultLogic = new ADLogic
    {
        BannerLogic = new List<ADType> { ADType.Unity },
        InterstitialLogic = new List<ADType> { ADType.Unity },
        RewardVideoLogic = new List<ADType> { ADType.Unity }
    };

    public List<LocationLogic> LocationBasedLogic = new List<LocationLogic>
    {
        new LocationLogic
        {
            LocationCode = "CN",
            Logic = new ADLogic
            {
                BannerLogic = new List<ADType> { ADType.穿山甲 },
                InterstitialLogic = new List<ADType> { ADType.穿山甲 },
                RewardVideoLogic = new List<ADType> { ADType.穿山甲 }
            }
        }
    };

    public class LocationLogic
    {
        public string LocationCode;
        public ADLogic Logic;
    }

    public class ADLogic
    {
        public List<ADType> BannerLogic, InterstitialLogic, RewardVideoLogic;
    }

    public enum ADType
    {
        Unity,
        穿山甲
    }
}
