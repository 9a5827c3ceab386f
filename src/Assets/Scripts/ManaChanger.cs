/*
 * Refreshes a card's mana display for a unit id. It looks up the unit's Ability in the UnitManager
 * given to Init and passes it to the CardItem on the given object.
 */
using UnityEngine;

public class ManaChanger
{
    private UnitManager unitManager;

    public void Init(UnitManager theUnitManager)
    {
        unitManager = theUnitManager;
    }

    // 유닛의 현재 마나로 카드의 마나 표시를 바꾼다. (원래보다 비싸면 빨강, 싸면 초록)
    public void CheckManaChangeForCardItem(GameObject theGameObject, int id)
    {
        if (null == theGameObject ||
            null == unitManager)
        {
            return;
        }

        Ability ability = unitManager.FindAbility(id);
        // A unit with no Ability is skipped silently; only a missing CardItem is logged as an
        // error.
        if (null == ability)
        {
            return;
        }

        CardItem theCardItem = theGameObject.GetComponent<CardItem>();
        if (null == theCardItem)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        theCardItem.ChangeMana(ability);
    }
} // class ManaChanger
