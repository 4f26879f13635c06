using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup showing an info line and a hint line.
/// </summary>
public class MessageHint : MonoBehaviour
{
    public TextMeshProUGUI txtInfo;
    public TextMeshProUGUI txtHint;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Both texts are replaced together.
    /// </summary>
    public void SetMessage(string info, string hint)
    {
        txtInfo.text = info;
        txtHint.text = hint;
    }
}
