/*
 * Holds the booster buttons and the single active booster type, which BoosterItem clicks and the
 * board boosters read and clear. SelectBooster unselects the previous item before selecting the
 * new one. ClearBoosters resets the state and hides any UI message.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoosterManager : SingletonMonoBehaviour<BoosterManager>
{
    /// <summary>
    /// Items are looked up by the int value of BoosterType, so their order in this list must follow
    /// the enum order.
    /// </summary>
    public List<BoosterItem> listBootsterItems = new List<BoosterItem>();

    public BoosterType currentBooster = BoosterType.None;

    public bool isUsingBooster = false;

    public override void Start()
    {
        // Shows items 1 and 5 in unscramble mode and items 0 and 6 otherwise, so the list needs at
        // least seven entries.
        if (GameConfigs.instance.isUnscrambleMode) {
            listBootsterItems[0].gameObject.SetActive(false);
            listBootsterItems[6].gameObject.SetActive(false);

            listBootsterItems[1].gameObject.SetActive(true);
            listBootsterItems[5].gameObject.SetActive(true);
        } else {
            listBootsterItems[0].gameObject.SetActive(true);
            listBootsterItems[6].gameObject.SetActive(true);

            listBootsterItems[1].gameObject.SetActive(false);
            listBootsterItems[5].gameObject.SetActive(false);
        }
    }

    public override void Update()
    {
        
    }

    public void SelectBooster(BoosterType type) {
        if (currentBooster != BoosterType.None) 
        {
            listBootsterItems[(int)currentBooster].UnSelect();
        }

        isUsingBooster = true;
        currentBooster = type;
        listBootsterItems[(int)currentBooster].Select();
        Debug.Log("Select booster: " + type.ToString());

        if (currentBooster == BoosterType.BoosterBomb) {
            UIManager.instance.ShowMessageWithIcon(MessageIcon.Bomb, "Tap a row to explode");
        }
       
    }

    public void ClearBoosters() 
    {
        listBootsterItems[(int)currentBooster].UnSelect();
        currentBooster = BoosterType.None;
        isUsingBooster = false;
        UIManager.instance.HideMessages();
    }

}
