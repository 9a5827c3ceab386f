/*
 * Turns a card object into a hand card and keeps its cost display and usable-card glow up to date.
 * Init looks up the unit, user, effect and turn managers and stops at the first one missing, so
 * the mana changer is set up only when all four are found. SetCard swaps the board drag components
 * for hand-card ones and records the card's id and sort key. CreateEffect later reads those
 * HandCardInfo components to decide which cards glow.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandCardSetter
{
    private UnitManager unitManager;
    private UserManager userManager;
    private EffectManager effectManager;
    private TurnManager turnManager;
    private ManaChanger manaChanger = new ManaChanger();

    private const float StartDelay = 0.3f;
    /// <summary>
    /// Scale factor applied to the small card item when it becomes a hand card, shrinking it to
    /// 65%.
    /// </summary>
    private const float ReduceRate = 0.65f;
    private const int DepthBase = 7;

    public void Init()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (null == unitManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (null == effectManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (null == turnManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        manaChanger.Init(unitManager);
    }

    public void SetCard(GameObject theGameObject, int theId)
    {
        // Does nothing until Init has found the unit manager.
        if (null == theGameObject ||
            null == unitManager)
        {
            return;
        }

        // Both an identifier and an ability must exist for the id; otherwise the object is left
        // unchanged.
        Identifier identifier = unitManager.Id.Find(theId);
        if (null == identifier)
        {
            return;
        }

        Ability ability = unitManager.FindAbility(theId);
        if (null == ability)
        {
            return;
        }

        // 작은 카드 아이템 설정
        SetCardItemSmall(theGameObject, identifier);

        // 보드의 카드는 컴포넌트를 모두 제거
        DestroyComponents(theGameObject);

        // 핸드 카드로 사용하기 위한 컴포넌트 추가
        AddComponents(theGameObject);

        // Runs after AddComponents because it reads the HandCardInfo component added there.
        SetButtonInfo(theGameObject, identifier, ability);
    }

    // 턴 매니저의 정보와 유저 매니저에 등록된 마나 정보로 사용 가능한 카드에 빛나는 이펙트 생성
    public void CreateEffect(IDictionary<int, Transform> panels)
    {
        if (null == userManager ||
            null == effectManager ||
            null == turnManager)
        {
            return;
        }

        // 내 턴이 아니면 빛나지 않는다.
        if (Identifier.Team.My != turnManager.ActiveTeam)
        {
            return;
        }

        foreach (KeyValuePair<int, Transform> pair in panels)
        {
            HandCardInfo upInfo = pair.Value.GetComponentInChildren<HandCardInfo>();
            if (null == upInfo)
            {
                continue;
            }

            Ability ability = unitManager.FindAbility(upInfo.Id);
            if (null == ability)
            {
                continue;
            }

            // Compares the account's current mana with the card's current cost. For example, 3
            // mana lights a card costing 3 but not one costing 4.
            int currentMana = userManager.GetMana(userManager.MyAccount);
            if (currentMana < ability.CurrentMana) // 마나가 충분하지 않으면 생성하지 않는다.
            {
                continue;
            }

            // The glow is parented to the card's HandCardInfo object and then given a fixed local
            // offset and scale under it.
            Effect effect = effectManager.Create(Effect.Type.UIGameUsableCard, upInfo.transform, null, true, true);
            if (null == effect)
            {
                continue;
            }

            effect.transform.localPosition = new Vector3(-5.0f, 2.63f);
            effect.transform.localScale = new Vector3(355.0f, 366.0f, 350.0f);
        }
    }

    private void SetCardItemSmall(GameObject theGameObject, Identifier identifier)
    {
        if (null == theGameObject)
        {
            return;
        }

        if (null == identifier)
        {
            return;
        }

        CardItemSmall theCardItem = theGameObject.GetComponent<CardItemSmall>();
        if (null == theCardItem)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        theCardItem.Init();
        theCardItem.Load(identifier.TheType, 1);

        theCardItem.transform.localScale = Vector3.one * ReduceRate;
    }

    // 보드의 카드는 컴포넌트를 모두 제거
    private void DestroyComponents(GameObject theGameObject)
    {
        if (null == theGameObject)
        {
            return;
        }

        // Object.Destroy removes components at the end of the frame, so they still exist for the
        // rest of SetCard. If the drag-drop item is missing, the method returns early and the
        // scroll view is not removed either.
        CardItemSmallDragDropItem dragDropItem = theGameObject.GetComponent<CardItemSmallDragDropItem>();
        if (null == dragDropItem)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 해당 컴포넌트만 직접 삭제
        UnityEngine.Object.Destroy(dragDropItem);

        UIDragScrollView dragScrollView = theGameObject.GetComponent<UIDragScrollView>();
        if (null == dragScrollView)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 해당 컴포넌트만 직접 삭제
        UnityEngine.Object.Destroy(dragScrollView);
    }

    private void AddComponents(GameObject theGameObject)
    {
        if (null == theGameObject)
        {
            return;
        }

        theGameObject.AddComponent<HandCardInfo>();
        theGameObject.AddComponent<ButtonClicker>();
    }

    private void SetButtonInfo(GameObject theGameObject, Identifier identifier, Ability ability)
    {
        if (null == theGameObject)
        {
            return;
        }

        if (null == identifier)
        {
            return;
        }

        if (null == ability)
        {
            return;
        }

        HandCardInfo info = theGameObject.GetComponent<HandCardInfo>();
        if (null == info)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        info.Id = identifier.Id;
        // The sort key orders cards by mana, then attack, then health, as long as attack and
        // health stay within 0 to 99. For example, mana 3, attack 2, health 5 gives 30205, which
        // sorts before mana 4, attack 0, health 1 at 40001.
        info.SortPoint = (ability.Mana * 10000) + (ability.Attack * 100) + ability.Health;
        info.Live = true;
    }

    // 마나에 따른 카드 비용 표시 방식 조정
    public void UpdateMana(GameObject theGameObject, int id)
    {
        // Relies on Init having set up manaChanger with the unit manager.
        manaChanger.CheckManaChangeForCardItem(theGameObject, id);
    }
} // class HandCardSetter
