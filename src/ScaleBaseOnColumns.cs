using UnityEngine;

/// <summary>
/// Shrinks the object as the board gets wider than 5 columns.
/// </summary>
public class ScaleBaseOnColumns : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        var playingCols = GameConfigs.instance.gameCols;
        var minCols = 5;
        var f = -0.1104f;
        // Linear in the column count: 7 columns adds 2 * -0.1104 = -0.2208 to each scale axis, and
        // 4 columns grows it by 0.1104.
        this.transform.localScale += Vector3.one * f * (playingCols - minCols);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
