/*
 * Shows the hand as small cards centred in a panel and kept sorted by mana. Cards are keyed by
 * unit id in panels. Load and RemoveUnit add or remove one card and then tween every card to its
 * new slot, while UpdatePanels opens a free slot at the right end for an incoming drawn card.
 * Other methods highlight playable cards, enable or disable clicks and apply mana changes to all
 * hand cards. A unit must already exist before Load, because ChangeMana looks up its Ability by
 * the same id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 손패 창. 손에 든 카드를 작은 카드로 늘어놓고, 카드를 누르면 OnClickEvent로 알린다.
/// 자식으로 카드 뽑기 연출 창(DrawCardWnd)을 가진다.
/// </summary>
public class HandCardWnd : Wnd
{
    private enum PrefabType
    {
        CardItemSmall = 0,
    }

    private const string PanelName = "Panel";

    /// <summary>
    /// 카드 간격
    /// </summary>
    private const float Interval = 100.0f;

    /// <summary>
    /// 재배치 시간
    /// </summary>
    private const float Duration = 0.3f;

    public delegate void DelegateHandler(GameObject theGameObject);
    public event DelegateHandler OnClickEvent;

    private UIPanel panel;
    private UnitManager unitManager;
    private HandCardSetter handCardSetter = new HandCardSetter();

    /// <summary>
    /// 유닛 아이디별 손패 카드
    /// </summary>
    private Dictionary<int, Transform> panels = new Dictionary<int, Transform>();

    /// <summary>
    /// Reused sort buffer for Reposition; it holds the card transforms only during a call.
    /// </summary>
    private List<Transform> sortedCards = new List<Transform>();

    public override void SetType()
    {
        wndType = WndType.HandCard;
    }

    protected override void OnInit()
    {
        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelName, transform);
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        handCardSetter.Init();
    }

    // 뽑는 카드 창도 함께 보인다. (DrawCardWnd는 보일 때부터 뽑은 카드를 기다린다)
    protected override void OnShow()
    {
        ShowChild(WndType.DrawCard);
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            return;
        }

        // Clicks on objects without HandCardInfo are ignored. Listeners receive the clicked card's
        // GameObject.
        if (theGameObject.GetComponent<HandCardInfo>() == null)
        {
            return;
        }

        if (OnClickEvent != null)
        {
            OnClickEvent(theGameObject);
        }
    }

    /// <summary>
    /// 손패에 카드를 넣는다. 유닛은 이미 손패 상태로 만들어져 있어야 한다.
    /// </summary>
    public void Load(int id)
    {
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // A duplicate id is logged and ignored, so each unit has at most one card.
        if (panels.ContainsKey(id))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        GameObject card = NGUITools.AddChild(panel.gameObject, GetPrefab((int)PrefabType.CardItemSmall));
        if (card == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        handCardSetter.SetCard(card, id);
        handCardSetter.UpdateMana(card, id);
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(card.transform);

        // 오른쪽 끝에서 들어온다.
        card.transform.localPosition = GetPosition(panels.Count, panels.Count + 1);

        panels.Add(id, card.transform);
        Reposition(panels.Count);
    }

    /// <summary>
    /// 손패에서 카드를 뺀다. (소환, 마법 사용)
    /// </summary>
    public void RemoveUnit(int id)
    {
        // An unknown id is ignored without logging, unlike in Load.
        if (panels.ContainsKey(id) == false)
        {
            return;
        }

        Destroy(panels[id].gameObject);
        // The entry is removed at once, so Reposition lays out only the remaining cards even
        // though Unity destroys the object at the end of the frame.
        panels.Remove(id);

        Reposition(panels.Count);
    }

    public void ClearHands()
    {
        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            Destroy(pair.Value.gameObject);
        }
        // No Reposition is needed here because no cards are left to lay out.
        panels.Clear();
    }

    public int CountHandCards()
    {
        return panels.Count;
    }

    public IList<HandCardInfo> GetHandCardInfos()
    {
        List<HandCardInfo> infos = new List<HandCardInfo>();
        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            HandCardInfo info = pair.Value.GetComponent<HandCardInfo>();
            if (info == null)
            {
                continue;
            }
            infos.Add(info);
        }
        return infos;
    }

    /// <summary>
    /// 뽑는 카드가 들어올 자리를 비워 둔다. (DrawCardWnd)
    /// </summary>
    public void UpdatePanels()
    {
        // Lays the cards out as if one more card were held. The sorted cards take slots 0 to n-1,
        // so the empty slot is the rightmost one, the same spot where Load starts a new card.
        Reposition(panels.Count + 1);
    }

    /// <summary>
    /// 카드 재배치가 모두 끝났는지
    /// </summary>
    public bool IsLastEnd()
    {
        // This relies on NGUI disabling a TweenPosition when it finishes. A card with no tween
        // counts as finished.
        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            TweenPosition tweenPosition = pair.Value.GetComponent<TweenPosition>();
            if (tweenPosition != null && tweenPosition.enabled)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 낼 수 있는 카드를 빛낸다.
    /// </summary>
    public void CreateEffect()
    {
        // Old highlights are removed first so repeated calls do not stack effects.
        RemoveUsableEffects();
        handCardSetter.CreateEffect(panels);
    }

    public void RemoveUsableEffects()
    {
        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            foreach (Effect effect in pair.Value.GetComponentsInChildren<Effect>())
            {
                // Only the usable-card highlight is removed; other effects on the card stay.
                if (effect.TheType != Effect.Type.UIGameUsableCard)
                {
                    continue;
                }
                Destroy(effect.gameObject);
            }
        }
    }

    /// <summary>
    /// 카드를 누를 수 있게/없게 한다. None이면 모든 카드, 아니면 그 종류를 뺀 나머지 카드.
    /// </summary>
    public void SetEnableCard(Identifier.Type type, bool enable)
    {
        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            CardItem cardItem = pair.Value.GetComponent<CardItem>();
            if (cardItem == null)
            {
                continue;
            }

            // For example, with type None and enable false every card stops taking clicks. With a
            // unit type, cards of that type keep their state and all other cards change.
            if (type != Identifier.Type.None && cardItem.TheType == type)
            {
                continue;
            }

            BoxCollider boxCollider = pair.Value.GetComponent<BoxCollider>();
            if (boxCollider == null)
            {
                continue;
            }
            boxCollider.enabled = enable;
        }
    }

    /// <summary>
    /// 손패 카드의 마나를 바꾼다. 내 유닛이면 깎고(디스카운터), 상대 유닛이면 올린다(인플레이션).
    /// </summary>
    public void ChangeMana(Identifier identifier, int value)
    {
        if (identifier == null || unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The direction depends on the team of the identifier causing the change, not on each
        // card's unit. Every card in the hand gets the same gap.
        int gap = value;
        if (identifier.TheTeam == Identifier.Team.My)
        {
            gap = -value;
        }

        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            Ability ability = unitManager.FindAbility(pair.Key);
            if (ability == null)
            {
                continue;
            }

            // Mana never goes below zero: a value of 2 from my own unit on a card costing 1 gives
            // max(0, -1) = 0.
            ability.CurrentMana = Mathf.Max(0, ability.CurrentMana + gap);
            handCardSetter.UpdateMana(pair.Value.gameObject, pair.Key);
        }
    }

    /// <summary>
    /// 마나 순으로 정렬해 가운데를 기준으로 늘어놓는다.
    /// </summary>
    private void Reposition(int count)
    {
        sortedCards.Clear();
        sortedCards.AddRange(panels.Values);
        // Cards are sorted with HandCardInfo.AscendingSort, so slot order follows that comparer
        // rather than the order in which cards were added.
        sortedCards.Sort(HandCardInfo.AscendingSort);

        for (int i = 0; i < sortedCards.Count; ++i)
        {
            TweenPosition.Begin(sortedCards[i].gameObject, Duration, GetPosition(i, count));
        }
    }

    private Vector3 GetPosition(int index, int count)
    {
        // Slots are centred on x = 0 and spaced by Interval. For count 4, indices 0 to 3 give x =
        // -150, -50, 50 and 150.
        return new Vector3((index - (count - 1) * 0.5f) * Interval, 0.0f, 0.0f);
    }
}
