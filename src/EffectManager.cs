/*
 * Spawns and times out visual effects for the board and the UI. Prefab effects are placed at world
 * positions, text popups are placed over the UI canvas, a rocket trail is tweened, and collected
 * letters fly to the score display. Every spawned object comes from listPrefabEffects by index, so
 * the order of that list is part of the contract. CollectEffect hands off to GameManager.AddScore
 * and Letter.Destroy, and ScoreEffect pulses the score display when the points arrive.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class EffectManager : SingletonMonoBehaviour<EffectManager>
{
    public GameObject objEffectContainer;
    public GameObject objUIEffectContainer;
    public GameObject objScoreUI;
    public float effDestroyTime = 5f;
    public List<GameObject> listPrefabEffects = new List<GameObject>();

    public void ShowEffectAt(Transform transform, EffectType effType)
    {
        // The enum value is used directly as the list index, so an EffectType past the end of the
        // list throws.
        GameObject obj = Instantiate(listPrefabEffects[(int)effType]);
        obj.transform.SetParent(objEffectContainer.transform, false);
        obj.transform.position = transform.position;

        Destroy(obj, effDestroyTime);
    }

    public void CollectEffect(Transform objTrans, Transform targetTrans, float delayTime)
    {
        Sequence sequence = DOTween.Sequence();
        // The first step grows the scale by 0.3 relative to its current value and nudges local x
        // by 0.01, both over 0.2 seconds.
        sequence
            .Append(objTrans
                .DOScale(0.3f, 0.2f)
                .SetRelative())
            .Join(objTrans
                .DOLocalMoveX(0.01f, 0.2f)
                .SetRelative());

        // targetTrans.position is treated as a screen-space point and converted to world space for
        // the 0.8 second flight, which eases in sharply toward the end.
        sequence
            .Append(
                objTrans
                    .DOMove(Camera.main.ScreenToWorldPoint(targetTrans.position), 0.8f)
                    .SetEase(Ease.InExpo)
            );

        sequence.SetDelay(delayTime);

        sequence.onComplete = () =>
        {
            ScoreEffect();
            Letter letterMovedToDestroy = objTrans.GetComponent<Letter>();
            // Points are letterScore plus the letter's Value times valueScoreFactor. With
            // letterScore 10, Value 2 and valueScoreFactor 5, the letter adds 20.
            GameManager.instance.AddScore(
                GameConfigs.instance.letterScore
                + letterMovedToDestroy.Value * GameConfigs.instance.valueScoreFactor
            );
            objTrans.GetComponent<Letter>().Destroy();
        };
    }

    public void ShowBonusEffect(Transform objTrans, int bonusFactor)
    {
        // The bonus and score popups share the prefab at index 2, which must carry a
        // TextMeshProUGUI, and differ only in the text prefix.
        GameObject objEffect = Instantiate(listPrefabEffects[2]);
        objEffect.transform.SetParent(objUIEffectContainer.transform, false);
        objEffect.transform.position = Camera.main.WorldToScreenPoint(objTrans.position);
        objEffect.GetComponent<TextMeshProUGUI>().text = "x" + bonusFactor;

        Destroy(objEffect, effDestroyTime);
    }

    public void ShowScoreEffect(Transform objTrans, int score)
    {
        GameObject objEffect = Instantiate(listPrefabEffects[2]);
        objEffect.transform.SetParent(objUIEffectContainer.transform, false);
        objEffect.transform.position = Camera.main.WorldToScreenPoint(objTrans.position);
        objEffect.GetComponent<TextMeshProUGUI>().text = "+" + score;

        Destroy(objEffect, effDestroyTime);
    }

    public void ShowtRocketTrailEffect(Vector3 startPos, Vector3 endPos)
    {
        GameObject objEffect = Instantiate(listPrefabEffects[4]);
        // No timer removes this effect; it is destroyed when its 0.2 second move from startPos to
        // endPos completes.
        objEffect.transform.DOMove(endPos, 0.2f).From(startPos).onComplete = () =>
        {
            if (objEffect != null)
            {
                Destroy(objEffect);
            }
        };
    }

    public void ScoreEffect()
    {
        // Skipping while a tween is running keeps rapid collections from stacking punches on the
        // score display.
        if (!DOTween.IsTweening(objScoreUI.transform))
        {
            objScoreUI.transform.DOPunchScale(new Vector2(1f, 1f), 0.2f, 5, 1f).SetRelative();
        }
    }
}
