using UnityEngine;

public class ShowBannerAds : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Runs once, on this object's first enabled frame.
        AdsManager.instance.ShowBanner(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
