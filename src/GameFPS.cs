using TMPro;
using UnityEngine;

/// <summary>
/// Shows a smoothed frame rate and caps the game at 60 FPS.
/// </summary>
public class GameFPS : MonoBehaviour
{
    public TextMeshProUGUI fpsText;

    public float deltaTime;

    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = 60;
    }

    // Update is called once per frame
    void Update()
    {
        // Moving average with weight 0.1, so a single slow frame moves the shown value only a
        // little; the first frames read high.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;

        fpsText.text = Mathf.Ceil(fps).ToString();
    }
}
