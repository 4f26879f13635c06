using UnityEngine;

public class ButtonActionController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Forwarded from a UI button to the ads singleton.
    /// </summary>
    public void ShowRewardAds() {
        AdsManager.instance.ShowRewardAds();
    }
}
