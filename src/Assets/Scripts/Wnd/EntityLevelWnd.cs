using UnityEngine;

/// <summary>
/// Entity Level Wnd Class.
/// </summary>
public class EntityLevelWnd : Wnd 
{
    /// <summary>
    /// Prefab Types
    /// </summary>
    private enum Prefab
    {
        /// <summary>
        /// Used as the GetPrefab index, so it must match the prefab list order.
        /// </summary>
        GameEntityLevelCardItemSmall = 0
    }
    /// <summary>
    /// Sprite Names
    /// </summary>
    private const string SpriteNameFrame = "Panel/SpriteFrame";

    /// <summary>
    /// UIGrid Variable!
    /// </summary>
    private UIGrid uiGrid;

    /// <summary>
    /// UI Widgets Variables
    /// </summary>
    private UISprite spriteFrame;
    private UIScrollView uiScrollView;

    /// <summary>
    /// Other Classes Variables
    /// </summary>
    private EntityLevelManager entityLevelManager = new EntityLevelManager();
    private EntityLevelWndUISetter entityLevelWndUISetter = new EntityLevelWndUISetter();

    /// <summary>
    /// To return EntityLevelManager.
    /// </summary>
    public EntityLevelManager EntityLevelManager
    {
        get
        {
            return entityLevelManager;
        }
    }

    /// <summary>
    /// To set the type of Wnd.
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.EntityLevel;
    }

    /// <summary>
    /// OnInit is called when the Widget is initialized.
    /// Recommend to find the child widget.
    /// </summary>
    protected override void OnInit()
    {
        uiGrid = MonoSingleton<UtilManager>.Instance.GetChild<UIGrid>("Container/ScrollView/Grid", transform);

        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        uiScrollView = GetComponentInChildren<UIScrollView>();
        if (uiScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        UIPanel panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>("Panel", transform);
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        spriteFrame = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameFrame, transform);
        if (spriteFrame == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // Setter and manager are initialised only when every lookup succeeded; otherwise the
        // manager's level table stays unset.
        entityLevelWndUISetter.Init(panel.transform);
        entityLevelManager.Init();
    }

    /// <summary>
    /// OnShow is called before the Widget is Show.
    /// Recommend, This method does not use initialization!! 
    /// Because when the widget created, This method is called first.
    /// </summary>
    protected override void OnShow()
    {
        if(uiGrid == null || uiScrollView == null || entityLevelManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Cards come from the snapshot collected through AddPrevEntityLevelData during the game.
        entityLevelManager.AddEntityLevelItem(uiGrid.gameObject, GetPrefab((int)Prefab.GameEntityLevelCardItemSmall));

        // Frame and result sound appear only when at least one card was added.
        if (uiGrid.transform.childCount != 0)
        {
            spriteFrame.gameObject.SetActive(true);
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameResultNumber);
        }
        else
        {
            spriteFrame.gameObject.SetActive(false);
        }

        // Five or more cards scroll from the top left; fewer are centred. Panel position and
        // clipOffset move by equal and opposite amounts (-15/+15, +494/-494), so the clip area
        // stays in place while the content shifts.
        if(uiGrid.transform.childCount >= 5)
        {
            uiScrollView.contentPivot = UIWidget.Pivot.TopLeft;
            uiGrid.pivot = UIWidget.Pivot.TopLeft;
            uiScrollView.panel.transform.localPosition = Vector3.left * 15;
            uiScrollView.panel.clipOffset = Vector2.right * 15;
        }
        else
        {
            uiScrollView.contentPivot = UIWidget.Pivot.Center;
            uiGrid.pivot = UIWidget.Pivot.Center;
            uiScrollView.panel.transform.localPosition = Vector3.right * 494;
            uiScrollView.panel.clipOffset = Vector2.left * 494;
        }

        // Must follow the pivot changes so the scroll view takes the new anchoring.
        uiScrollView.ResetPosition();

        uiGrid.onCustomSort = GameEntityLevelCardItemSmall.AscendingSort;
        // The grid sorts and lays out on its next update, using the sort set just before.
        uiGrid.repositionNow = true;
    }

    /// <summary>
    /// OnHide is called when the widget is hidden and the data created using the widget is cleared.
    /// </summary>
    protected override void OnHide()
    {
        // Clearing the snapshot here means the next showing builds cards only from newly recorded
        // data.
        DestroyGridChilds();
        
        entityLevelWndUISetter.Clear();
        entityLevelManager.Clear();
    }

    /// <summary>
    /// Entity Level Item Destroy!
    /// </summary>
    private void DestroyGridChilds()
    {
        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Destroy is deferred to the end of the frame, so the children being iterated do not
        // change during the loop.
        foreach (Transform child in uiGrid.transform)
        {
            GameEntityLevelCardItemSmall item = child.GetComponent<GameEntityLevelCardItemSmall>();
            if (item == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                continue;
            }

            Destroy(child.gameObject);
        }

        // Removes every child, including those skipped above for lacking the card component.
        NGUITools.DestroyChildren(uiGrid.transform);
    }

    /// <summary>
    /// Compute Gauge
    /// </summary>
    /// <param name="theLevel"></param>
    /// <param name="thePoint"></param>
    /// <returns></returns>
    public float ComputeGauge(int theLevel, float thePoint)
    {
        if(entityLevelManager == null)
        {
            return 0f;
        }

        return entityLevelManager.ComputeGauge(theLevel, thePoint);
    }

    /// <summary>
    /// Add Prev Entity
    /// </summary>
    /// <param name="entitylevelData"></param>
    public void AddPrevEntityLevelData(EntityLevelData entitylevelData)
    {
        if(entityLevelManager == null)
        {
            return;
        }

        entityLevelManager.AddPrevEntityLevelData(entitylevelData);
    }

    /// <summary>
    /// Set Winner and Loser.
    /// </summary>
    /// <param name="defeatAccount"></param>
    /// <param name="streak"></param>
    public void SetWinnerAndLoser(int defeatAccount, int streak)
    {
        if(entityLevelWndUISetter == null)
        {
            return;
        }

        // The winner and loser are set before the streak tween plays.
        entityLevelWndUISetter.SetWinnerAndLoser(defeatAccount, streak);
        entityLevelWndUISetter.PlayTweenLabelStreak();
    }

    /// <summary>
    /// Get Entity Level Number.
    /// </summary>
    /// <returns></returns>
    public int GetEntityLevelNumber()
    {
        if(uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return 0;
        }

        return uiGrid.transform.childCount;
    }
}
