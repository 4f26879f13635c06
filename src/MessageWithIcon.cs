using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup showing a sprite beside a message.
/// </summary>
public class MessageWithIcon : MonoBehaviour
{
    public Image imgIcon;
    public TextMeshProUGUI txtMsg;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The icon sprite is chosen by the caller.
    /// </summary>
    public void SetMessage(Sprite icon, string msg)
    {
        imgIcon.sprite = icon;
        txtMsg.text = msg;
    }
}
