/*
 * Gathers the scene managers and windows the game stage needs, sets them up when the stage is
 * entered and tears them down when it is left. OnInit finds each manager once by name through
 * UtilManager. Entering shows the game window, initializes the managers in a fixed sequence and
 * then builds the per-unit labels in InitUI. Leaving clears the managers and turns the UI camera
 * back on. Entering and Leaving first check a list of fields for null and, if one is missing, only
 * log an error and return.
 */
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------------------------------------------
//  설명: StageGame 클래스 - 게임 스테이지
//---------------------------------------------------------------------------------------
public class StageGame : Stage
{
    //---------------------------------------------------------------------------------------
    //  멤버 변수
    //---------------------------------------------------------------------------------------
    private MapManager mapManager;
    private UnitManager unitManager;
    private UserManager userManager;
    /// <summary>
    /// Not looked up in OnInit; Entering takes it from TopWnd, so it is null until the first
    /// successful Entering and Leaving refuses to run before then.
    /// </summary>
    private GameWnd gameWnd;
    private WeaponManager weaponManager;
    private AStar astar;
    private EffectManager effectManager;
    private ItemManager itemManager;
    private RespawnManager respawnManager;  ///< 리스폰 매니져
    private Selector selector;              ///< 터치 선택자
    private Camera cameraUIBack;            ///< UI 카메라
    private MarkSelector markSelector; 
    private TurnManager turnManager; 
    private UnitDieManager unitDieManager; 
    private IdentifierManager identifierManager; 
    private AssetBundleLoader assetBundleLoader;
    private AtlasManager atlasManager;
    private ItemAcquireManager itemAcquireManager;
    private UnitChangeManager unitChangeManager;
    private OpponentUnitRangeShower opponentUnitRangeShower;
    private AIEntityManager aiEntityManager;        ///< ai entity manager
    private XmlBuffManager xmlBuffManager;          ///< XMLBuffManager
    private XmlItemManager xmlItemManager;          ///< XmlItemManager
    private XmlTipManager xmlTipManager;            ///< XmlTipManager
    private PlayLogger playLogger;
    private UnitSafeCreateManager unitSafeCreateManager;
    private NetworkDelayManager networkDelayManager;
    
    //---------------------------------------------------------------------------------------
    //  멤버 함수
    //---------------------------------------------------------------------------------------
    // 스테이지 타입 설정
    public override void SetType()
    {
        type = Stage.Type.Game;
    }

    // 초기화
    protected override void OnInit()
    {
        // Each lookup that fails logs its own code, 1 to 26 in lookup order, and returns at once,
        // so every field after it stays null. For example, a missing AStar logs 8 and leaves
        // respawnManager through networkDelayManager unset.
        identifierManager = UtilManager.Instance.FindComponent<IdentifierManager>("IdentifierManager");
        if (identifierManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if( effectManager == null )
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        
        unitManager = UtilManager.Instance.FindComponent<UnitManager>("UnitManager");
        if( unitManager == null )
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        mapManager = UtilManager.Instance.FindComponent<MapManager>("MapManager");
        if( mapManager == null )
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            CLog.Instance.ErrorLog(5);
            return;
        }

        weaponManager = UtilManager.Instance.FindComponent<WeaponManager>("WeaponManager");
        if( weaponManager == null )
        {
            CLog.Instance.ErrorLog(6);
            return;
        }

        itemManager = UtilManager.Instance.FindComponent<ItemManager>("ItemManager");
        if( itemManager == null )
        {
            CLog.Instance.ErrorLog(7);
            return;
        }

        astar = UtilManager.Instance.FindComponent<AStar>("AStar");
        if (astar == null)
        {
            CLog.Instance.ErrorLog(8);
            return;
        }

        respawnManager = UtilManager.Instance.FindComponent<RespawnManager>("RespawnManager");
        if (respawnManager == null)
        {
            CLog.Instance.ErrorLog(9);
            return;
        }

        selector = UtilManager.Instance.FindComponent<Selector>("Selector");
        if (selector == null)
        {
            CLog.Instance.ErrorLog(10);
            return;
        }

        // Looked up like the managers, but typed as Unity's Camera; Entering and Leaving switch it
        // through its enabled flag.
        cameraUIBack = UtilManager.Instance.FindComponent<Camera>("CameraUIBack");
        if (cameraUIBack == null)
        {
            CLog.Instance.ErrorLog(11);
            return;
        }

        markSelector = UtilManager.Instance.FindComponent<MarkSelector>("MarkSelector");
        if (markSelector == null)
        {
            CLog.Instance.ErrorLog(12);
            return;
        }

        turnManager = UtilManager.Instance.FindComponent<TurnManager>("TurnManager");
        if (turnManager == null)
        {
            CLog.Instance.ErrorLog(13);
            return;
        }

        unitDieManager = UtilManager.Instance.FindComponent<UnitDieManager>("UnitDieManager");
        if (unitDieManager == null)
        {
            CLog.Instance.ErrorLog(14);
            return;
        }

        assetBundleLoader = UtilManager.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (assetBundleLoader == null)
        {
            CLog.Instance.ErrorLog(15);
            return;
        }

        atlasManager = UtilManager.Instance.FindComponent<AtlasManager>("AtlasManager");
        if(atlasManager == null )
        {
            CLog.Instance.ErrorLog(16);
            return;
        }

        itemAcquireManager = UtilManager.Instance.FindComponent<ItemAcquireManager>("ItemAcquireManager");
        if(itemAcquireManager == null )
        {
            CLog.Instance.ErrorLog(17);
            return;
        }

        unitChangeManager = UtilManager.Instance.FindComponent<UnitChangeManager>("UnitChangeManager");
        if (unitChangeManager == null)
        {
            CLog.Instance.ErrorLog(18);
            return;
        }

        opponentUnitRangeShower = UtilManager.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");
        if (opponentUnitRangeShower == null)
        {
            CLog.Instance.ErrorLog(19);
            return;
        }

        aiEntityManager = UtilManager.Instance.FindComponent<AIEntityManager>("AIEntityManager");
        if (aiEntityManager == null)
        {
            CLog.Instance.ErrorLog(20);
            return;
        }

        xmlBuffManager = UtilManager.Instance.FindComponent<XmlBuffManager>("XmlBuffManager");
        if (xmlBuffManager == null)
        {
            CLog.Instance.ErrorLog(21);
            return;
        }

        xmlItemManager = UtilManager.Instance.FindComponent<XmlItemManager>("XmlItemManager");
        if (xmlItemManager == null)
        {
            CLog.Instance.ErrorLog(22);
            return;
        }

        xmlTipManager = UtilManager.Instance.FindComponent<XmlTipManager>("XmlTipManager");
        if (xmlTipManager == null)
        {
            CLog.Instance.ErrorLog(23);
            return;
        }

        playLogger = UtilManager.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            CLog.Instance.ErrorLog(24);
            return;
        }

        unitSafeCreateManager = UtilManager.Instance.FindComponent<UnitSafeCreateManager>("UnitSafeCreateManager");
        if (unitSafeCreateManager == null)
        {
            CLog.Instance.ErrorLog(25);
            return;
        }

        networkDelayManager = UtilManager.Instance.FindComponent<NetworkDelayManager>("NetworkDelayManager");
        if (networkDelayManager == null)
        {
            CLog.Instance.ErrorLog(26);
            return;
        }
    }

    public override void Entering()
    {
        // Because OnInit stops at its first failed lookup and networkDelayManager is found last,
        // any failure there leaves that field null, and this check then blocks entry. Codes 1 to 3
        // in this method are counted apart from OnInit's, so code 1 here means a missing manager,
        // not IdentifierManager.
        if (identifierManager == null ||
            effectManager == null ||
            unitManager == null ||
            weaponManager == null ||
            itemManager == null ||
            astar == null ||
            respawnManager == null ||
            selector == null ||
            cameraUIBack == null ||
            markSelector == null ||
            turnManager == null ||
            unitDieManager == null ||
            assetBundleLoader == null ||
            atlasManager == null ||
            itemAcquireManager == null ||
            unitChangeManager == null ||
            opponentUnitRangeShower == null ||
            aiEntityManager == null ||
            xmlBuffManager == null ||
            xmlItemManager == null ||
            xmlTipManager == null ||
            playLogger == null ||
            unitSafeCreateManager == null ||
            networkDelayManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // The game window is the child of the top window registered under WndType.Game; the as
        // cast gives null when that child is not a GameWnd, which the next check catches.
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        // The window is shown before the managers are set up; InitUI at the end writes into its
        // sub-windows.
        gameWnd.Show();

        unitManager.Init();
        // The map is built through CreateTile here rather than an Init call; Leaving clears it
        // again.
        mapManager.CreateTile();
        weaponManager.Init();

        itemManager.Init();
        // AStar receives unitManager and itemManager as arguments, and both have had Init called
        // above, so keep those calls ahead of this one if steps move.
        astar.Init(unitManager,itemManager);
        respawnManager.Init();
        selector.Init();
        // Do follows Init and is paired with the Stop call in Leaving.
        selector.Do();
        // The back UI camera stays off while the game stage is active; Leaving turns it on again.
        cameraUIBack.enabled = false;
        markSelector.Init();
        turnManager.Init();
        unitDieManager.Init();
        itemAcquireManager.Init();
        unitChangeManager.Init();
        opponentUnitRangeShower.Init();
        aiEntityManager.Init();
        unitSafeCreateManager.Init();
        networkDelayManager.Init();

        // InitUI runs last because it reads unitManager's identifiers and abilities and the
        // sub-windows of gameWnd set up above.
        InitUI();
    }

    // 유닛 빌드에 ui 부착
    private void InitUI()
    {
        // 유닛에 라벨과 공격범위 스프라이트를 생성한다.
        gameWnd.TheFieldUnitWnd.RemoveAllLabel();
        // Existing labels and attack judgement data are removed first, so the loop below rebuilds
        // them only from the current units.
        gameWnd.TheAttackJudgementWnd.Clear();

        // The enumerator walks unitManager's identifier dictionary keyed by id; entries with a
        // null identifier or with no ability are skipped and get no label.
        Dictionary<int, Identifier>.Enumerator identifiers = unitManager.Id.GetIdentifiers();
        while(identifiers.MoveNext())
        {
            Identifier identifier = identifiers.Current.Value;
            if(identifier == null)
            {
                continue;
            }

            Ability unitAbility = unitManager.FindAbility(identifier.Id);
            if(unitAbility == null)
            {
                continue;
            }

            // Each unit's label is created from its ability, given an attack range sprite, filled
            // with its current attack and health, and placed at the unit's world position; a unit
            // with CurrentAttack 3 and CurrentHealth 5 shows 3 and 5.
            gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, unitAbility);
            gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, unitAbility.AttackRange);
            gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, unitAbility.CurrentAttack, unitAbility.CurrentHealth);
            gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.gameObject.transform.position);

            // Only leader units keep their label active; every other unit's label is created and
            // filled but switched off.
            if (identifier.IsLeader() == false)
            {
                gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, false);
            }
        }

        // Both the name and the nation shown are looked up through userManager by the opponent's
        // account.
        gameWnd.TheQuantityInfoWnd.SetNameLabel(userManager.GetName(userManager.OpponentAccount));
        gameWnd.TheQuantityInfoWnd.SetOpponentNation(userManager.GetNation(userManager.OpponentAccount));
        // The hand card window is emptied so no cards are shown when the game opens.
        gameWnd.TheHandCardWnd.ClearHands();
    }

    public override void Leaving()
    {
        // If any listed field is null, including gameWnd before a successful Entering, nothing is
        // cleared and only an error is logged.
        if(gameWnd == null || 
           selector == null ||
           unitManager == null ||
           atlasManager == null ||
           identifierManager == null ||
           effectManager == null ||
           assetBundleLoader == null ||
           cameraUIBack == null ||
           aiEntityManager == null ||
           xmlBuffManager == null ||
           xmlItemManager == null ||
           xmlTipManager == null ||
           mapManager == null ||
           playLogger == null ||
           unitDieManager == null ||
           unitSafeCreateManager == null ||
           networkDelayManager == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // SoundManager.Clear stops every effect channel and drops removable clips but keeps the
        // non-removable title sounds and leaves the background music source untouched.
        SoundManager.Instance.Clear();
        assetBundleLoader.Clear();
        gameWnd.Hide();
        selector.Stop();
        unitManager.Clear();
        atlasManager.Clear();
        effectManager.Clear();
        identifierManager.Clear();
        aiEntityManager.Clear();
        // Turns the UI camera back on after Entering disabled it.
        cameraUIBack.enabled = true;
        xmlBuffManager.Clear();
        xmlItemManager.Clear();
        xmlTipManager.Clear();
        mapManager.Clear();
        // Of the play log only the picks are cleared here.
        playLogger.ClearPicks();
        unitDieManager.Clear();
        unitSafeCreateManager.Clear();
        // The network delay manager is finished with Complete rather than cleared, as the last
        // step of leaving.
        networkDelayManager.Complete();
    }
}
