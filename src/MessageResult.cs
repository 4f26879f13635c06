using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Result popup that closes on tap.
/// </summary>
public class MessageResult : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public TextMeshProUGUI txtMsg;

    public void OnPointerUp(PointerEventData eventData)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Left empty: Unity sends pointer-up only to objects that also handle pointer-down.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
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
