/*
 * Makes a tappable booster button. A click flips isSelected and asks BoosterManager to select this
 * item's type or to clear all boosters. The manager then calls Select or UnSelect, which tint the
 * Image blue or white.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BoosterItem : MonoBehaviour, IPointerClickHandler
{
    public BoosterType type;
    public Sequence selectAnimation;
    public bool isSelected = false;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Flipped before the manager call; on selection, Select sets it to true again.
        isSelected = !isSelected;

        if (isSelected) 
        {
            BoosterManager.instance.SelectBooster(type);
        }
        else
        {
            BoosterManager.instance.ClearBoosters();
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Select() {
        GetComponent<Image>().color = Color.blue;
        this.isSelected = true;
    }

    public void UnSelect() {
        Debug.Log("Unselect booster!");
        GetComponent<Image>().color = Color.white;
        this.isSelected = false;
    }
}
