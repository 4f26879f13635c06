/*
 * Configures the in-game labels and back button from GameConfigs when the scene starts, then keeps
 * the win label in step with GameManager's state. Start sets the button and mode label once. Its
 * OnGameStateChange subscription re-checks the win label on every later state change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

class InGameUI : MonoBehaviour {
    public Button btnBackToLevels;

    public TextMeshProUGUI txtMode;
    public TextMeshProUGUI txtWin;
    public TextMeshProUGUI txtRules;

    // Start is called before the first frame update
    void Start() {
        if (GameConfigs.instance.isDesingerMode)
            btnBackToLevels.gameObject.SetActive(true);
        else
            btnBackToLevels.gameObject.SetActive(false);

        var mode = GameConfigs.instance.isSwipeMode ? " Swipe" : " Select";
        txtMode.text = "Mode: " + mode;

        GameManager.instance.OnGameStateChange.AddListener(() => {
            HandleOnGameStateChange();
        });
    }

    private void HandleOnGameStateChange()
    {
        Debug.Log("Handle ongame state change");

        // Any state other than Win hides the label again.
        if(GameManager.instance.gameState == GameState.Win)
        {
            txtWin.gameObject.SetActive(true);
        } else
        {
            txtWin.gameObject.SetActive(false);
        }
    }
}
