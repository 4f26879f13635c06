using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Result popup that closes on tap.
/// </summary>
public class MessageResult : MonoBehaviour, IPointerUpHandler
{
    public TextMeshProUGUI txtMsg;

    /// <summary>
    /// This class handles no pointer-down, so pointer-up may not reach it unless a child handles
    /// pointer-down.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Color is applied to the whole text, e.g. for pass or fail.
    /// </summary>
    public void SetMessage(string msg, Color color)
    {
        txtMsg.text = msg;
        txtMsg.color = color;
    }
}
