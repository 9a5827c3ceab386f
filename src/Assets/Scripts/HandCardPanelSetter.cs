/*
 * Places the hand-card panels among seven fixed slots and animates them with NGUI position tweens.
 * Init fills the slot table that every other method reads. ShowSpread deals the panels out from
 * slot 4. UpdatePanels and SetCardTweens slide occupied panels one slot up or down and name a
 * callback on the given receiver. Once a panel's tween has finished, MoveCard hands its card to a
 * neighbouring panel and snaps the emptied panel back to its own slot. Panel dictionaries passed
 * in use the same slot numbers as keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandCardPanelSetter
{
    /// <summary>
    /// Maps a slot number to a local position. Slots 1 to 4 run leftward 100 units apart on the
    /// lower row (x 124 down to -176, y -102). Slots 5 to 7 run rightward on the upper row from x
    /// -176, so slot 5 sits directly above slot 4.
    /// </summary>
    private SortedDictionary<int, Vector3> positions = new SortedDictionary<int, Vector3>();

    public void Init()
    {
        AddPositions();
    }

    private void AddPositions()
    {
        // Clearing first lets Init run again without Add throwing on duplicate keys.
        positions.Clear();
        positions.Add(1, new Vector3(124.0f, -102.0f, 0.0f));
        positions.Add(2, new Vector3(24.0f, -102.0f, 0.0f));
        positions.Add(3, new Vector3(-76.0f, -102.0f, 0.0f));
        positions.Add(4, new Vector3(-176.0f, -102.0f, 0.0f));
        positions.Add(5, new Vector3(-176.0f, 0.0f, 0.0f));
        positions.Add(6, new Vector3(-76.0f, 0.0f, 0.0f));
        positions.Add(7, new Vector3(24.0f, 0.0f, 0.0f));
    }

    // 카드가 펼쳐지며 딜링되었음을 보이는 함수
    public void ShowSpread(IDictionary<int, Transform> panels)
    {
        // Every panel's tween is tied to slot 4, so the cards appear to fan out from one point.
        int startPoint = 4;
        if (false == positions.ContainsKey(startPoint))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            // A panel key outside 1 to 7 stops the whole deal: panels already visited keep their
            // tweens, the rest are untouched and the deal sound is not played.
            if (false == positions.ContainsKey(pair.Key))
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            // 전체 위치 조정 애니메이션
            TweenPosition upTweenPosition = pair.Value.GetComponent<TweenPosition>();
            if (null == upTweenPosition)
            {
                continue;
            }

            upTweenPosition.value = positions[startPoint];
            upTweenPosition.to = positions[pair.Key];
            RestartTween(upTweenPosition);
        }
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard, 0);

    }

    private void RestartTween(UITweener tweener)
    {
        if (null == tweener)
        {
            return;
        }

        // Restarts from factor 0 with a 0.3 s delay and a 0.15 s run. The receiver and callback
        // are cleared so a callback name left by SetTween does not fire when the deal ends.
        tweener.tweenFactor = 0.0f;
        tweener.delay = 0.3f;
        tweener.duration = 0.15f;
        tweener.eventReceiver = null;
        tweener.callWhenFinished = string.Empty;
        tweener.PlayForward();
    }

    // 선택된 카드로 대기중인 핸드 카드 갱신 함수
    public void UpdatePanels(IDictionary<int, Transform> panels, GameObject theGameObject)
    {
        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            if (0 == pair.Value.childCount)
            {
                continue;
            }

            // Each occupied panel slides one slot up; for example, panel 3 goes to slot 4's
            // position. Panel 7 has no slot 8, so SetTweenPosition logs and skips it while the
            // loop goes on.
            SetTweenPosition(pair.Value, theGameObject, pair.Key + 1, "TweenEndAdd");
        }
    }

    private void SetTweenPosition(Transform theTransform, GameObject theGameObject, int targetIndex, string name)
    {
        if (false == positions.ContainsKey(targetIndex))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TweenPosition tween = theTransform.GetComponent<TweenPosition>();
        if (null == tween)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        tween.from = tween.transform.localPosition;
        tween.to = positions[targetIndex];

        SetTween(tween, theGameObject, name);
    }

    private void SetTween(UITweener tweener, GameObject theGameObject, string name)
    {
        if (null == tweener)
        {
            return;
        }

        tweener.tweenFactor = 0.0f;
        tweener.delay = 0.0f;
        tweener.duration = 0.2f;
        tweener.eventReceiver = theGameObject;
        // When the tween finishes, NGUI sends this message (TweenEndAdd or TweenEndSubtract) to
        // the given receiver.
        tweener.callWhenFinished = name;
        tweener.PlayForward();
    }

    // 선택한 인덱스 뒤에 있는 핸드 카드를 앞으로 옮기는 함수
    public void MoveCard(IDictionary<int, Transform> panels, UITweener tweener, int value)
    {
        if (false == IsEndTween(tweener.gameObject))
        {
            return;
        }

        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            // Panels are matched to the tweener by GameObject name, so the names must differ
            // between panels.
            if (false == pair.Value.name.Equals(tweener.name))
            {
                continue;
            }

            if (false == panels.ContainsKey(pair.Key + value))
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                return;
            }

            if (false == positions.ContainsKey(pair.Key))
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            CardItem upCardItem = tweener.GetComponentInChildren<CardItem>();
            if (null == upCardItem)
            {
                continue;
            }

            // The card moves into the panel at key + value and lies at that panel's origin with no
            // rotation. For example, panel 4 with value -1 hands its card to panel 3.
            upCardItem.transform.parent = panels[pair.Key + value];
            upCardItem.transform.localPosition = Vector3.zero;
            upCardItem.transform.localEulerAngles = Vector3.zero;

            upCardItem.gameObject.SetActive(false);
            upCardItem.gameObject.SetActive(true);

            // The emptied panel snaps back to its own slot, ready for the next move.
            tweener.transform.localPosition = positions[pair.Key];
            break;
        }
    }

    private bool IsEndTween(GameObject theGameObject)
    {
        if (null == theGameObject)
        {
            return false;
        }

        TweenPosition upTweenPostion = theGameObject.GetComponent<TweenPosition>();
        if (null == upTweenPostion)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return false;
        }

        // A finished forward tween is disabled and sits at factor exactly 1. One that is still
        // running, or was never played (factor 0), counts as not ended.
        if (true == upTweenPostion.enabled)
        {
            return false;
        }

        if (1.0f != upTweenPostion.tweenFactor)
        {
            return false;
        }

        return true;
    }

    // 카드 딜링이 종료되면 선택된 카드 용으로 카드 트윈 재설정을 누르는 함수
    public bool SetCardTweens(IDictionary<int, Transform> panels, GameObject theGameObject, int index)
    {
        bool result = false;
        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            // Only panels after the chosen index shift. For example, with index 2, a card in panel
            // 5 slides to slot 4's position.
            if (pair.Key <= index)
            {
                continue;
            }

            if (null == pair.Value.GetComponentInChildren<CardItem>())
            {
                continue;
            }

            SetTweenPosition(pair.Value, theGameObject, pair.Key - 1, "TweenEndSubtract");
            result = true;
        }

        // True if at least one panel started moving, which tells the caller whether
        // TweenEndSubtract callbacks will follow.
        return result;
    }
} // class HandCardPanelSetter
