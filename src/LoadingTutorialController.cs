/*
 * Shows one randomly chosen tutorial prefab inside a container during loading and removes it
 * afterwards. Calls must alternate, because only the latest instance is kept in currentTutorial.
 */
using UnityEngine;

public class LoadingTutorialController : MonoBehaviour
{
    public GameObject[] loadingTutorials;
    public GameObject tutorialContainer;
    private GameObject currentTutorial;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void PlayRandomTutorial()
    {
        var randomIndex = Random.Range(0, loadingTutorials.Length);
        var tutorialPrefab = loadingTutorials[randomIndex];
        currentTutorial = Instantiate(tutorialPrefab);
        // Passing false keeps the prefab's local layout under the container.
        currentTutorial.transform.SetParent(tutorialContainer.transform, false);
    }

    public void ClearTutorial()
    {
        Destroy(currentTutorial.gameObject);
        currentTutorial = null;
    }
}
