using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelDesign : MonoBehaviour
{
    public TextMeshProUGUI txtLevelName;
    public TextMeshProUGUI txtData;

    public string levelName;

    public LevelData level;
    // Start is called before the first frame update
    void Start()
    {
        // The level must be assigned before Start runs; DesignLevelManager sets it right after
        // Instantiate.
        this.txtLevelName.text = level.levelName;
        this.txtData.text = level.data;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Hands this item's level to the manager, which then opens Gameplay.
    /// </summary>
    public void LoadLevel() {
        DesignLevelManager.instance.LoadLevel(level);
    }
}
