// Stand-in for the ad network's manager: no ads are shown; each call logs what it would show.
using UnityEngine;

public class AdsManager : SingletonMonoBehaviour<AdsManager>
{
    public void ShowBanner(bool show)
    {
        Debug.Log(show ? "Ads: banner shown" : "Ads: banner hidden");
    }

    public void ShowRewardAds()
    {
        Debug.Log("Ads: reward ad shown");
    }
}
