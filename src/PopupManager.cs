using UnityEngine;

/// <summary>
/// Has no behaviour yet; it only exists as a component.
/// </summary>
public class PopupManager : MonoBehaviour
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
