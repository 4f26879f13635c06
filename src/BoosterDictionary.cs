using UnityEngine;

/// <summary>
/// Empty booster component with no behaviour yet.
/// </summary>
public class BoosterDictionary : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
