/*
 * Drives the leader selection window. When shown, it refreshes the gold, gem and fragment
 * displays, rebuilds the grid with one LeaderItem per leader record, and shows the 3D model of the
 * stored leader. Clicking an item scales it up, shows its model with a summon effect and moves the
 * selection mark onto it. OK sends the chosen Id only when it differs from the stored selection.
 * DoRecevieAction then moves the crown to the chosen item and shows the notice. Most methods
 * return early on any missing reference, so they only act after OnInit has completed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeaderWnd : Wnd
{
    private enum MessageActionType
    {
        ChangeLeader,
    }

    /// <summary>
    /// Cast to int for GetPrefab, so LeaderItem requests prefab index 0.
    /// </summary>
    private enum PrefabName
    {
        LeaderItem,
    }

    private const string LeaderSelectedMarkName = "Container/ScrollView/LeaderSelectedMark";
    private const string ButtonNameBack = "ButtonBack";
    private const string ButtonNameOK = "ButtonOK";
    /// <summary>
    /// Unity adds the (Clone) suffix to instantiated prefabs, so clicks on grid items arrive with
    /// this name.
    /// </summary>
    private const string ButtonNameItem = "LeaderItem(Clone)";
    private const string GameObjectNameSelectedName = "SpriteSelectedName/LabelName";
    private const string GameObjectNameSelectedCrown = "Container/ScrollView/SpriteSelectedCrown";
    /// <summary>
    /// Layer number that ShowEffect applies to the summon effect.
    /// </summary>
    private const int LayerBattleChara = 13;

    private UILabel label;
    private UIGrid uigrid;
    private UISprite spriteSelectedCrown;
    private UIUnitMaker uiUnitMaker;
    private UIScrollView uiScrollView;
    private LeaderNoticeSetter leaderNoticeSetter;
    private StageManager stageManager;
    private UserManager userManager;
    private SendActionManager sendActionManager;
    private PlayerGoldWnd playerGoldWnd;
    private PlayerGemWnd playerGemWnd;
    private PlayerFragmentWnd playerFragmentWnd;
    private EffectManager effectManager;
    private Transform transformLeaderSelectedMark;
    private GameObject gameObjectSelected;

    override public void SetType()
    {
        wndType = WndType.Leader;
    }

    override protected void OnInit()
    {
        // A second name that OnClick treats as the back button, alongside ButtonBack.
        backButtonName = "backButton";
        // Each lookup below returns early on failure, so one missing dependency leaves every later
        // field null and InitUILabelSetter is never reached.
        uigrid = transform.GetComponentInChildren<UIGrid>();
        if (uigrid == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        uiUnitMaker = UtilManager.Instance.FindComponent<UIUnitMaker>("UIUnitMaker");
        if (uiUnitMaker == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        stageManager = UtilManager.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
        if(userManager == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        sendActionManager = UtilManager.Instance.FindComponent<SendActionManager>("SendActionManager");
        if(sendActionManager == null)
        {
            CLog.Instance.ErrorLog(5);
            return;
        }

        playerGoldWnd = FindChild(WndType.PlayerGold) as PlayerGoldWnd;
        if(playerGoldWnd == null)
        {
            CLog.Instance.ErrorLog(6);
            return;
        }

        playerGemWnd = FindChild(WndType.PlayerGem) as PlayerGemWnd;
        if(playerGemWnd == null)
        {
            CLog.Instance.ErrorLog(7);
            return;
        }

        transformLeaderSelectedMark = transform.FindChild(LeaderSelectedMarkName);
        if(transformLeaderSelectedMark == null)
        {
            CLog.Instance.ErrorLog(8);
            return;
        }

        uiScrollView = transform.GetComponentInChildren<UIScrollView>();
        if(uiScrollView == null)
        {
            CLog.Instance.ErrorLog(9);
            return;
        }

        leaderNoticeSetter = GetComponent<LeaderNoticeSetter>();
        if(leaderNoticeSetter == null)
        {
            CLog.Instance.ErrorLog(10);
            return;
        }
        // Initialized here so the notice label and its tweens are ready before any click can
        // trigger a notice.
        leaderNoticeSetter.OnInit();

        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if(effectManager == null)
        {
            CLog.Instance.ErrorLog(11);
            return;
        }

        playerFragmentWnd = FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
        if(playerFragmentWnd == null)
        {
            CLog.Instance.ErrorLog(12);
            return;
        }

        // Label that shows the selected leader's name; SetLabel fills it.
        label = UtilManager.Instance.GetChild<UILabel>(GameObjectNameSelectedName, transform);
        spriteSelectedCrown = UtilManager.Instance.GetChild<UISprite>(GameObjectNameSelectedCrown, transform);

        InitUILabelSetter();
    }

    override protected void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("LabelLeader", TextType.LeaderWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ButtonOK/Label", TextType.LeaderWnd_InitUILabelSetter02);

        //獲得したリーダーのラベルの設定
        UILabel uiLabel = spriteSelectedCrown.GetComponentInChildren<UILabel>();
        if(uiLabel != null)
        {
            uiLabel.text = TextManager.Instance.GetValue(TextType.LeaderWnd_InitUILabelSetter03);
        }
      
        uiLabelSetter.SetUILabelText();
    }

    override protected void OnShow()
    {
        if (playerGoldWnd == null || userManager == null || playerGemWnd == null || playerFragmentWnd == null || uiUnitMaker == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        //ゴールド表示
        playerGoldWnd.SetGold();

        //ジェム表示
        playerGemWnd.SetGem();

        //フラグメント表示
        playerFragmentWnd.SetFragment();

        // Old items are destroyed before LoadLeaders adds new ones, so showing the window again
        // does not duplicate entries.
        DestroyGridChilds();

        LoadLeaders();

        // The model shown follows the stored selection, not an item clicked during an earlier
        // showing.
        ShowUnit(userManager.Leader.GetSelectType(userManager.MyAccount));

        uiUnitMaker.ShowUIFront(true);

        // With the clicked item cleared, OK does nothing until an item is clicked again during
        // this showing.
        gameObjectSelected = null;

        GA.Instance.LogScreen("Leader");
    }

    private void ShowUnit(Identifier.Type type)
    {
        if(uiUnitMaker == null)
        {
            return;
        }

        // Position, rotation and the remaining arguments are fixed, so every leader model appears
        // in the same spot.
        uiUnitMaker.Do(type, new Vector3(-1.55f, 2.2f, 0.2f), new Vector3(0, -90, 0), 6, null);
    }

    /// <summary>
    /// 一時的に所有しているリーダーを表示
    /// </summary>
    private void LoadLeaders()
    {
        if(userManager == null || uigrid == null || uiScrollView == null || spriteSelectedCrown == null || transformLeaderSelectedMark == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // One grid item is created per LeaderData entry; an empty list leaves the grid empty.
        IList<LeaderData> leaderDatas = userManager.Leader.GetDatas(userManager.MyAccount);
        if(leaderDatas == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // The stored selection Id; the item whose Id matches it gets both the selection mark and
        // the crown.
        int selectedId = userManager.Player.GetSelectLeaderId(userManager.MyAccount);
        foreach (LeaderData leaderData in leaderDatas)
        {
            GameObject gameObjectSelect = NGUITools.AddChild(uigrid.gameObject, GetPrefab((int)PrefabName.LeaderItem));
            if(gameObjectSelect == null)
            {
                CLog.Instance.ErrorLog(3);
                return;
            }

            LeaderItem leaderItem = gameObjectSelect.GetComponent<LeaderItem>();
            if(leaderItem == null)
            {
                CLog.Instance.ErrorLog(4);
                return;
            }

            //フォントを遅延生成の物に適用する
            UtilManager.Instance.SetFontAndAtlas(gameObjectSelect.transform);

            // Init must come before Load, because Load checks the references that Init caches.
            leaderItem.Init();
            leaderItem.Load(leaderData.Id, (Identifier.Type)leaderData.Type);

            if(leaderItem.Id == selectedId)
            {
                // Passing false to SetParent keeps the mark's local position, so it sits at the
                // same offset on whichever item it joins.
                transformLeaderSelectedMark.SetParent(leaderItem.transform, false);
                spriteSelectedCrown.transform.SetParent(leaderItem.transform, false);
                spriteSelectedCrown.enabled = true;
                SetLabel(leaderItem);
            }
        }

        // The grid order comes from DescendingSort, which puts lower Type values first;
        // repositionNow asks the grid to lay out its children again.
        uigrid.onCustomSort = LeaderItem.DescendingSort;
        uigrid.repositionNow = true;

        // Returns the scroll view to its start position for the rebuilt list.
        uiScrollView.ResetPosition();
    }

    private void DestroyGridChilds()
    {
        if (uigrid == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        //アイコン破棄
        foreach (Transform item in uigrid.transform)
        {
            Destroy(item.gameObject);
        }

        //GridのオブジェクトはDestroyメソッドでは削除されないので、DestroyChildrenメソッドで削除する
        NGUITools.DestroyChildren(uigrid.transform);
    }

    private void SetLabel(LeaderItem item)
    {
        // A missing item or label leaves the previous text unchanged.
        if(item == null || label == null)
        {
            return;
        }

        label.text = item.LabelText;
    }

    override public void OnClick(string buttonName, GameObject theGameObject)
    {
        // A failed OnInit leaves this null, so every click is ignored.
        if (transformLeaderSelectedMark == null)
        {
            return;
        }
        //戻るボタン
        if (buttonName.Equals(ButtonNameBack) || buttonName.Equals(backButtonName))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            Change(wndType, WndType.Lobby);
        }
        //アイテム
        else if (buttonName.Equals(ButtonNameItem))
        {
            LeaderItem leaderItem = theGameObject.GetComponent<LeaderItem>();
            if(leaderItem == null)
            {
                CLog.Instance.ErrorLog(1);
                return;
            }
          
            // gameObjectSelected holds the item clicked last during this showing and is null right
            // after OnShow.
            if (gameObjectSelected != null)
            {
                LeaderItem tempItem = gameObjectSelected.GetComponent<LeaderItem>();
                if(tempItem == null)
                {
                    CLog.Instance.ErrorLog(2);
                    return;
                }

                //同じシンボルならアイテムの操作をしない
                if (leaderItem.Id == tempItem.Id)
                {
                    return;
                }
                // The previous item's tween is stopped and its scale set back to Vector3.one
                // before the new item animates.
                tempItem.DisabledTweenScale(Vector3.one);
            }

            //選択している物
            gameObjectSelected = theGameObject;

            //選択している物を設定
            leaderItem.PlayTweenScale();

            ShowUnit((Identifier.Type)leaderItem.Type);
            SetLabel(leaderItem);

            ShowEffect();

            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameSummon, 0);

            // The selection mark moves on each click, while the crown moves only in
            // DoRecevieAction.
            transformLeaderSelectedMark.SetParent(leaderItem.transform, false);
        }
        //OKボタン
        else if (buttonName.Equals(ButtonNameOK))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            CheckSendChangeLeader();
        }
    }

    private void ShowEffect()
    {
        if(effectManager == null|| uiUnitMaker == null)
        {
            return;
        }

        // The effect is created on the centre unit's transform, then scaled down and turned to
        // match that unit's local rotation.
        Effect effect = effectManager.Create(Effect.Type.Summon, uiUnitMaker.GetUnit(UIUnitMaker.UnitDirection.Center).transform, null, true, true);
        if(effect == null)
        {
            return;
        }

        // Every axis is scaled to 0.6, so the effect is smaller than its default size.
        effect.transform.localScale = Vector3.one * 0.6f;
        effect.transform.localEulerAngles = uiUnitMaker.GetUnit(UIUnitMaker.UnitDirection.Center).transform.localEulerAngles;

        //３Dオブジェクトにエフェクトを適用
        effectManager.ChangeLayer(effect.transform, LayerBattleChara);
    }

    private void CheckSendChangeLeader()
    {
        if (userManager == null || sendActionManager == null || gameObjectSelected == null || leaderNoticeSetter == null)
        {
            return;
        }

        LeaderItem item = gameObjectSelected.GetComponent<LeaderItem>();
        if(item == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        //変更なし
        int selectedId = userManager.Player.GetSelectLeaderId(userManager.MyAccount);
        // Choosing the leader that is already stored shows the no-change notice and sends nothing.
        if (item.Id == selectedId)
        {
            leaderNoticeSetter.NotChangeLeader();
            return;
        }

        //リーダー変更のメッセージを送る
        sendActionManager.AddArgument(item.Id);
        // The Id is queued with AddArgument before Do is called with ClientSelectLeaderId; this
        // method changes no window state itself.
        sendActionManager.Do(ClientPacketID.ClientSelectLeaderId);
    }

    public void DoRecevieAction()
    {
        if(gameObjectSelected == null || userManager == null || leaderNoticeSetter == null || spriteSelectedCrown == null)
        {
            return;
        }

        // The crown follows the clicked item, but the model is read back from userManager rather
        // than from the item.
        spriteSelectedCrown.transform.SetParent(gameObjectSelected.transform, false);

        ShowUnit(userManager.Leader.GetSelectType(userManager.MyAccount));

        LeaderItem item = gameObjectSelected.GetComponent<LeaderItem>();
        if(item == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        leaderNoticeSetter.SetNoticeLabel(item);
    }

    override protected void OnHide()
    {
        if (uiUnitMaker == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Stops the 3D unit display when the window hides.
        uiUnitMaker.Stop();
    }
}
