using TMPro;
using UnityEngine;

/// <summary>
/// Popup showing a title above a message.
/// </summary>
public class MessageBox : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtBody;

    /// <summary>
    /// Both texts are replaced together.
    /// </summary>
    public void SetMessage(string title, string body)
    {
        txtTitle.text = title;
        txtBody.text = body;
    }
}
