using UnityEngine;

/// <summary>
/// Holds no logic; the component only sits on its object.
/// </summary>
public class CommitWord : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
