/*
 * Represents one selectable leader entry in a grid. Init caches the card info manager, atlas
 * manager, tween and sprite, and Load then fills the name label and sprite from card data for a
 * given identifier type. Load does nothing unless Init found all four references it checks, so
 * Init must be called before Load. The static DescendingSort compares two entries by Type for a
 * grid's custom sort. The tween helpers play or stop the scale animation that marks the chosen
 * entry.
 */
using UnityEngine;

public class LeaderItem : MonoBehaviour
{
    /// <summary>
    /// Name of the child object under this item's transform that holds the name label.
    /// </summary>
    protected const string LabelLeaderName = "LabelName";

    protected int id;
    protected int type;
    protected CardInfoManager cardInfoManager;
    protected UILabel labelName;
    protected TweenScale tweenScale;
    protected UISprite spriteLeader;
    /// <summary>
    /// Copied from the ability in Load; it keeps its default value until a Load succeeds.
    /// </summary>
    protected Ability.Rarity leaderRarity;
    protected AtlasManager atlasManager;

    /// <summary>
    /// Helper that writes the name label text; each item creates its own.
    /// </summary>
    protected LeaderItemLabelAndSpriteSetter leaderItemLabelAndSpriteSetter = new LeaderItemLabelAndSpriteSetter();

    /// <summary>
    /// ID
    /// </summary>
    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    /// <summary>
    /// 種類
    /// </summary>
    public int Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }

    /// <summary>
    /// ラベルテキスト
    /// </summary>
    public string LabelText
    {
        get
        {
            // Before Init has found the label, this returns an empty string, so callers never get
            // null.
            if(labelName == null)
            {
                return string.Empty;
            }

            return labelName.text; 
        }
    }

    /// <summary>
    /// レアリティ
    /// </summary>
    public Ability.Rarity Rarity
    {
        get
        {
            return leaderRarity;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    virtual public void Init()
    {
        // Each lookup below returns early on failure and leaves the later fields null. labelName
        // is assigned last, so any early return also leaves it null, and Load then refuses to run.
        cardInfoManager = UtilManager.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if(cardInfoManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        tweenScale = transform.GetComponent<TweenScale>();
        if (cardInfoManager == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        atlasManager = UtilManager.Instance.FindComponent<AtlasManager>("AtlasManager");
        if(atlasManager == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        spriteLeader = GetComponent<UISprite>();
        if(spriteLeader == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        labelName = UtilManager.Instance.GetChild<UILabel>(LabelLeaderName, transform);
    }

    /// <summary>
    /// 読み込み
    /// </summary>
    public void Load(int theId, Identifier.Type theType)
    {
        if(cardInfoManager == null || labelName == null || spriteLeader == null || atlasManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // The type resolves to an Identifier, and that Identifier's own TheType then resolves the
        // Ability that holds the rarity and illustration data.
        Identifier identifier = cardInfoManager.GetIdentifier(theType);
        if(identifier == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        Ability ability = cardInfoManager.GetAbility(identifier.TheType);
        if(ability == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        // Id and Type are set only after both lookups succeed, so a failed Load leaves the earlier
        // values in place.
        Id = theId;
        Type = (int)theType;

        leaderRarity = ability.TheRarity;

        leaderItemLabelAndSpriteSetter.SetNameLabel(labelName, ability.TheRarity, identifier);

        // Ability.Illustration is cast directly to an atlas type, so its numbering has to follow
        // AtlasManager.AtlasType.
        spriteLeader.atlas = LoadAtlas((AtlasManager.AtlasType)ability.Illustration);
        spriteLeader.spriteName = ability.IllustrationSpriteName;
    }
 
    private UIAtlas LoadAtlas(AtlasManager.AtlasType type)
    {
        if(atlasManager == null)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        // A null GameObject returns null without logging, unlike the missing-component case below.
        GameObject go = atlasManager.Load(type, true);
        if (go == null)
        {
            return null;
        }

        UIAtlas atlasCard = go.GetComponent<UIAtlas>();
        if (atlasCard == null)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return atlasCard;
    }

    /// <summary>
    /// Returns -1 when s1's Type is smaller, so an item with Type 2 sorts before one with Type 5.
    /// Equal types, or a transform without a LeaderItem, return 0 and compare as equal.
    /// </summary>
    static public int DescendingSort(Transform s1, Transform s2)
    {
        LeaderItem o1 = s1.GetComponent<LeaderItem>();
        if (o1 == null)
        {
            CLog.Instance.ErrorLog(1);
            return 0;
        }
        LeaderItem o2 = s2.GetComponent<LeaderItem>();
        if (o2 == null)
        {
            CLog.Instance.ErrorLog(2);
            return 0;
        }

        if (o1.Type < o2.Type)
        {
            return (-1);
        }
        else if (o1.Type > o2.Type)
        {
            return (1);
        }

        return 0;
    }

    public void PlayTweenScale()
    {
        if (tweenScale == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }
        // Rewinding first makes every call replay the scale from its starting value, even if the
        // tween had already finished.
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
    }

    public void DisabledTweenScale(Vector3 pauseScale)
    {
        if(tweenScale == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Disabling stops further tween updates, and the scale is then forced to pauseScale;
        // LeaderWnd passes Vector3.one to restore an item that is no longer selected.
        tweenScale.enabled = false;
        transform.localScale = pauseScale;
    }
}
