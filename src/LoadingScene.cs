using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades in a loading overlay with a random tip, loads a scene in the background, and fades out
/// when it is ready.
/// </summary>
public class LoadingScene : SingletonMonoBehaviour<LoadingScene>
{
    public string currentScene;
    public CanvasGroup loadingCanvasGroup;
    public LoadingTutorialController loadingTutorialController;
    public float transitionSpeed = 1;
    private AsyncOperation asyncLoadSceneOperation;
    public float minLoadingTime = 2;

    private void Start()
    {
        base.Start();
        loadingCanvasGroup.alpha = 0;
    }

    /// <summary>
    ///     Hien hinh anh dang load
    /// </summary>
    /// <param name="show"></param>
    public void ShowLoading(bool show)
    {
        if (show)
            loadingCanvasGroup.DOFade(1, transitionSpeed)
                .OnComplete(() => { loadingTutorialController.PlayRandomTutorial(); });
        else
            loadingCanvasGroup.DOFade(0, transitionSpeed)
                .OnComplete(() => { loadingTutorialController.ClearTutorial(); });
    }

    public void LoadScene(string sceneName)
    {
        ShowLoading(true);
        StartCoroutine(CoLoadScene(sceneName));
    }

    private System.Collections.IEnumerator CoLoadScene(string sceneName)
    {
        // Scene activation stays held back so the overlay is up at least minLoadingTime, even when
        // loading is fast.
        asyncLoadSceneOperation = SceneManager.LoadSceneAsync(sceneName);
        //Turn of the prepare to use
        asyncLoadSceneOperation.allowSceneActivation = false;

        yield return new WaitForSeconds(minLoadingTime);

        while (!asyncLoadSceneOperation.isDone)
        {
            yield return null;
            // Unity stops progress at 0.9 while activation is held, so 0.9 means ready to
            // activate. The fade-out starts once, when activation is allowed.
            if (asyncLoadSceneOperation.progress >= 0.9f && !asyncLoadSceneOperation.allowSceneActivation)
            {
                ShowLoading(false);
                asyncLoadSceneOperation.allowSceneActivation = true;
            }
        }
    }
}
