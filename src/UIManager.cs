/*
 * Holds the game screen's score labels, message panels and commit-word list, and shows or hides
 * them on request. Start subscribes to GameManager.OnGameValueUpdated, so the step, score and
 * level labels refresh whenever values change. Other methods are called directly. Messages are
 * shown by activating preset objects. ShowMessage, ShowMessageResult and ShowMessageWithIcon fill
 * those objects through their attached components. Commit words are created from a prefab and
 * tracked in listCommitWords until ClearCommitWords destroys them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : SingletonMonoBehaviour<UIManager>
{
    public TextMeshProUGUI txtScore;
    public TextMeshProUGUI txtLevel;
    public TextMeshProUGUI txtStep;

    //Ui canh menu
    [Header("Loading")] public GameObject objPanelLoading;

    [Header("Messages")] public GameObject objMessage;

    public GameObject objMessageNoPulse;
    public GameObject objMessageHasPulse;
    public GameObject objMessageOutOfCheck;

    [Header("Message Result")] public GameObject objMessageChecking;

    public GameObject objMessageResult;

    [Header("Commit Words")] public GameObject objCommitWordsContainer;

    public GameObject prefabCommitWord;
    /// <summary>
    /// ClearCommitWords destroys every entry's GameObject, so this list should hold only instances
    /// made by AddCommitWord.
    /// </summary>
    public List<TextMeshProUGUI> listCommitWords;

    /// <summary>
    /// Indexed by the integer value of MessageIcon, so the array order must match that enum.
    /// </summary>
    [Header("Icons")] public Sprite[] messageIcons;
    public GameObject objMessageWithIcon;

    [Header("Dictionary")] public GameObject objPopupDictionary; //Popup hien thi dict

    // Start is called before the first frame update
    public override void Start()
    {
        // UpdateUI is not called here, so the labels first change when the event is raised.
        GameManager.instance.OnGameValueUpdated
            .AddListener(HandleOnGameValueUpdated);
    }

    private void HandleOnGameValueUpdated()
    {
        UpdateUI();
    }

    // Update is called once per frame
    public override void Update()
    {
    }

    public void ShowNoPulse()
    {
        objMessageNoPulse.SetActive(true);
    }

    public void ShowHasPulse()
    {
        objMessageHasPulse.SetActive(true);
    }

    public void ShowOutOfCheck()
    {
        objMessageOutOfCheck.SetActive(true);
    }

    public void ShowMessage(string title, string body)
    {
        // objMessage must carry a MessageBox component; its title and body are set before it
        // becomes visible.
        objMessage.GetComponent<MessageBox>().SetMessage(title, body);
        objMessage.SetActive(true);
    }

    /// <summary>
    ///     Hien hien dang load
    /// </summary>
    /// <param name="show"></param>
    public void ShowLoading(bool show)
    {
        // Opening the loading panel hides the five objects in HideMessages first. The checking and
        // result panels stay as they are, and closing the panel shows nothing again.
        if (show) HideMessages();
        objPanelLoading.SetActive(show);
    }

    public void UpdateUI()
    {
        txtStep.text = GameManager.instance.step.ToString();
        txtScore.text = GameManager.instance.score.ToString();
        // The level number comes from LevelManager, not GameManager.
        txtLevel.text = "LEVEL: " + LevelManager.instance.level;
    }

    /// <summary>
    ///  Hide hiep hinh anh các thông bao
    /// </summary>
    public void HideMessages()
    {
        objMessageNoPulse.SetActive(false);
        objMessageHasPulse.SetActive(false);
        objMessageOutOfCheck.SetActive(false);
        objMessage.SetActive(false);
        objMessageWithIcon.SetActive(false);
    }

    public void ShowMessageChecking(bool show)
    {
        objMessageChecking.SetActive(show);
    }

    public void ShowMessageResult(string msg, Color color)
    {
        // Replaces the checking notice with the result in a single call.
        ShowMessageChecking(false);
        objMessageResult.SetActive(true);
        objMessageResult.GetComponent<MessageResult>().SetMessage(msg, color);
    }

    /// <summary>
    ///     Them 1 commit word
    /// </summary>
    /// <param name="word"></param>
    public void AddCommitWord(string word)
    {
        var objCommitWord = Instantiate(prefabCommitWord);
        // The prefab root must carry a TextMeshProUGUI, which is both filled here and stored in
        // the list.
        objCommitWord.GetComponent<TextMeshProUGUI>().text = word;
        // Passing false keeps the prefab's local scale and position under the container.
        objCommitWord.transform.SetParent(objCommitWordsContainer.transform, false);
        listCommitWords.Add(objCommitWord.GetComponent<TextMeshProUGUI>());
    }

    /// <summary>
    ///     Clear toan bo list commit words
    /// </summary>
    public void ClearCommitWords()
    {
        listCommitWords.ForEach(commitWord => { Destroy(commitWord.gameObject); });
        // Destroy takes effect later in the frame, but the list drops its references right away.
        listCommitWords.Clear();
    }

    /// <summary>
    ///     hien thong bao kem bieu tuong
    /// </summary>
    /// <param name="iconType"></param>
    /// <param name="msg"></param>
    public void ShowMessageWithIcon(MessageIcon iconType, string msg)
    {
        var icon = messageIcons[(int)iconType];
        objMessageWithIcon.GetComponent<MessageWithIcon>().SetMessage(icon, msg);
        objMessageWithIcon.SetActive(true);
    }
}
