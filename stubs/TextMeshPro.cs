// Stand-in for TextMeshPro (TMPro): texts that hold a string and a colour, and an input field.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>A text drawn in the world, such as a tile's letter.</summary>
    public class TextMeshPro : TMP_Text { }

    /// <summary>A text on the UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }
}
