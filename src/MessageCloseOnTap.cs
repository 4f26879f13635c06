using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hides the message when the finger is lifted.
/// </summary>
public class MessageCloseOnTap: MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Left empty, but it has to stay: Unity sends pointer-up only to objects that also handle
    /// pointer-down.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        
    }
}
