/*
 * Keeps the cards offered for redraw, keyed by slot index, with a flag per slot that tells whether
 * that slot's card has been replaced. Init collects the send, receive, unit and user managers and
 * the game window. Add fills the slots, SendCardChange asks the server to change a card, and
 * ChangeInfo records the replacement card and sets that slot's flag. CreateHandUnits then turns
 * the final cards into hand units. Clear empties both dictionaries so the next round of Add calls
 * can reuse the same indexes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardRedraw
{
    SendActionManager sendActionManager;
    ReceiveActionManager receiveActionManager;
    UnitManager unitManager;
    UserManager userManager;

    GameWnd gameWnd;

    /// <summary>
    /// cardInfos and changes always share the same keys. IsRedraw and ChangeInfo read them with
    /// indexes 0 to Count-1, so slots must be added with consecutive indexes starting at 0.
    /// </summary>
    Dictionary<int, RedrawCardInfo> cardInfos = new Dictionary<int, RedrawCardInfo>();    // index, cards
    Dictionary<int, bool> changes = new Dictionary<int, bool>();   // index, flag

    public void Init()
    {
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        receiveActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<ReceiveActionManager>("ReceiveActionManager");
        if (receiveActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
    }

    public void Add(int index, int theId, Identifier.Type type, GameObject theGameObject)
    {
        // Dictionary.Add throws on an index that is already present, so Clear must run before the
        // slots are filled again.
        cardInfos.Add(index, new RedrawCardInfo(theId, type, theGameObject));
        changes.Add(index, false);
    }

    public bool IsRedraw(GameObject theGameObject)
    {
        CardItem item = theGameObject.GetComponent<CardItem>();
        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            // A game object without a CardItem counts as already redrawn, which blocks another
            // change request for it.
            return true;
        }

        // Matches by card id, not by game object. After ChangeInfo the slot holds the new id, so
        // the replacement card reports true and the old id no longer matches.
        for (int i = 0; i < cardInfos.Count; i++)
        {
            if (cardInfos[i].Id != item.TheId)
            {
                continue;
            }

            if (changes[i] == true)
            {
                return true;
            }
        }

        return false;
    }

    public void SendCardChange(GameObject theGameObject)
    {
        CardItem item = theGameObject.GetComponent<CardItem>();
        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (var pair in cardInfos)
        {
            // Clear를 아직 하지 않았기 때문에 현재 읽은 id가 조건이 맞지 않는 id일 수 있다.
            if (pair.Value.Id != item.TheId)
            {
                continue;
            }

            OnSendCardChange(pair.Value.Id);
        }
    }

    void OnSendCardChange(int id)
    {
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The id argument is queued before Do sends the ClientStartCardChange packet.
        sendActionManager.AddArgument(id);
        sendActionManager.Do(ClientPacketID.ClientStartCardChange);
    }

    public GameObject GetCardObject(int id)
    {
        foreach (var pair in cardInfos)
        {
            if (pair.Value.Id != id)
            {
                continue;
            }

            return pair.Value.TheGameObject;
        }

        return null;
    }

    /// <summary>
    /// Only the first slot holding oldId is updated, and if no slot matches nothing changes. For
    /// example, ChangeInfo(42, 57, ...) on slot 1 makes slot 1 hold card 57 and marks it changed.
    /// </summary>
    public void ChangeInfo(int oldId, int newId, Identifier.Type newType, GameObject theGameObject)
    {
        for (int i = 0; i < cardInfos.Count; i++)
        {
            if (cardInfos[i].Id != oldId)
            {
                continue;
            }

            cardInfos[i].Id = newId;
            cardInfos[i].TheType = newType;
            cardInfos[i].TheGameObject = theGameObject;
            changes[i] = true;
            return;
        }
    }

    public void CreateHandUnits()
    {
        foreach (var pair in cardInfos)
        {
            // Each card becomes a unit of the local account at the next inactive map index. The
            // unit is hidden and set to the Hand state before the hand window loads it. A failed
            // creation stops the loop, so later cards get no units.
            Identifier unit = unitManager.CreateUnit(pair.Value.TheType, userManager.MyAccount, unitManager.GetNextInactiveMapIndexer(), pair.Value.Id);
            if (unit == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            MonoSingleton<UtilManager>.Instance.SetActiveObject(unit.transform, false);

            unit.TheState = Identifier.State.Hand;

            gameWnd.TheHandCardWnd.Load(pair.Value.Id);
        }
    }

    public bool IsCanChange()
    {
        // True while at least one slot still holds its first card. False once every slot has been
        // changed, or when there are no slots.
        return changes.ContainsValue(false);
    }

    public void Clear()
    {
        cardInfos.Clear();
        changes.Clear();
    }
}
