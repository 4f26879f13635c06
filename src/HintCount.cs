using TMPro;
using UnityEngine;

/// <summary>
/// Clickable counter showing how many candidate words exist for a row length.
/// </summary>
public class HintCount : MonoBehaviour
{

    public int quantity;
    public int wordLength;
    public TextMeshPro txtQuantity;

    // Start is called before the first frame update
    void Start()
    {
        // The text is set once in Start, so quantity must be assigned right after Instantiate,
        // before the first frame.
        txtQuantity.text = quantity.ToString();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnMouseUp()
    {
        Debug.Log("On click hint count");
        HintController.instance.ShowHintWords(wordLength);
    }
}
