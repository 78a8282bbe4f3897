/// <summary>
/// The ad accounts ADManager reads.
/// </summary>
public class ADInfo
{
    private static ADInfo instance;
    public static ADInfo Instance
    {
        get
        {
            if (instance == null)
                instance = new ADInfo();
            return instance;
        }
    }

    // A placeholder: the real game id comes from the Unity Ads dashboard.
    public string Unity_Ad_GameId = "0000000";
}
