using UnityEngine;

/// <summary>
/// Tints the sprite to show the on/off state.
/// </summary>
public class ToggleButton : MonoBehaviour
{
    public bool isOn;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Toggle(bool isOn)
    {
        this.isOn = isOn;
        if (isOn)
        {
            // Needs a SpriteRenderer on the same object; on is blue, off is white.
            GetComponent<SpriteRenderer>().color = Color.blue;
        }
        else
        {
            GetComponent<SpriteRenderer>().color = Color.white;
        }
    }
}
