/*
 * Keeps a floating NGUI marker for each field object id, showing attack and health over the
 * object's on-screen position. CreateLabel instantiates a unit or leader prefab and sorts its
 * child labels into attackLabels and healthLabels by child name. An id with no attack entry marks
 * an attackless unit, and the other methods branch on that. Each frame, OnUpdate resolves every id
 * through UnitManager, then ItemManager, and moves the marker by projecting the world position
 * through the main camera and back through the UI camera. RemoveLabel and RemoveAllLabel keep the
 * three dictionaries in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldUnitWnd : Wnd
{
    private const string SpriteNameAttack = "SpriteAttack";
    private const string SpriteNameHealth = "SpriteHealth";
    private const string SpriteNameSword = "GameCardSword";
    private const string SpriteNameBow = "GameCardBow";
    private enum PrefabType
    {
        UnitItem,
        LeaderItem,
    }

    // Effect
    private const float ItemOffsetX = -0.55f;
    private const float ItemOffsetY = 0.3f;
    private const float ScaleRate = 1.2f;
    /// <summary>
    /// Health above this is displayed as this value.
    /// </summary>
    private const int MaxHealth = 99;


    // Value d
    private Dictionary<int, GameObject> items = new Dictionary<int, GameObject>();    // 子オブジェクト
    public Dictionary<int, GameObject> Items { get { return items; } }

    // Component 
    private Dictionary<int, UILabel> attackLabels = new Dictionary<int, UILabel> ();  // 攻撃力ラベル
    private Dictionary<int, UILabel> healthLabels = new Dictionary<int, UILabel>();  // 体力ラベル
    private Camera uiCamera = null;
    private UnitManager unitManager = null;
    private ItemManager itemManager = null;


    public override void SetType()
    {
        wndType = WndType.FieldUnit;
    }

    /// <summary>
    /// The camera lookup does not stop initialisation. The manager lookups do, and OnUpdate does
    /// nothing while either manager is null.
    /// </summary>
    protected override void OnInit()
    {
        AttachCamera();

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    void AttachCamera()
    {
        GameObject cameraObject = GameObject.Find("UI Root/Camera");
        if (cameraObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        uiCamera = cameraObject.GetComponent<Camera>();
        if (uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    /// <summary>
    /// An id that neither manager knows is removed, and the loop returns straight away because the
    /// enumerated dictionary has just changed. At most one stale marker is dropped per frame; the
    /// rest are repositioned on later frames.
    /// </summary>
    protected override void OnUpdate()
	{
        if (unitManager == null || itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 各オブジェクトの位置を調整
        foreach (var pair in items)
        {
            Identifier identifier = unitManager.Id.Find(pair.Key);
            if (identifier == null)
            {
                identifier = itemManager.FindIdentifierById(pair.Key);
            }
            if (identifier == null)
            {
                RemoveLabel(pair.Key);
                return;
            }

            // 非アクティブ状態の場合は更新対象から除外
            if (!identifier.gameObject.activeInHierarchy)
            {
				// Markers of inactive objects keep their last position.
				continue;
			}
            SetPosition(pair.Key, identifier.transform.position);
        }
    }

    // フィールドオブジェクトの位置に3D⇒2D座標変換して位置を調整
    public void SetPosition(int id, Vector3 targetPosition) 
	{
        // Leaders ignore targetPosition and are placed from their own transform instead.
        if (!items.ContainsKey(id))
        {
            return;
        }

        if (IsLeader(id))
        {
            SetLeaderPosition(id);
            return;
        }

        // Markers with no attack label, meaning units without attack, are lifted 0.15 world units
        // higher.
        if (!attackLabels.ContainsKey(id))
        {
            targetPosition.y += 0.15f;
        }

		items[id].transform.position = ComputeUIPosition(targetPosition);
    }


    void SetLeaderPosition(int id)
    {
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        Identifier identifier = unitManager.Id.Find(id);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        items[id].transform.position = ComputeLeaderUIPosition(identifier);
    }

    // UIの位置を計算　奥行きだけ調整
    Vector3 ComputeUIPosition(Vector3 targetPosition)
    {
        // ItemOffsetX is negative, so the point moves 0.55 to the left and 0.3 up before
        // projection.
        targetPosition.x += ItemOffsetX;
        targetPosition.y += ItemOffsetY;

        return Compute2DPosition(targetPosition);
    }

    // targetPositionにあるWorld座標をCameraTransformに基づいたUI座標に変換する
    private Vector3 Compute2DPosition (Vector3 targetPosition)
	{
		// Storing the screen point in a Vector2 drops its depth, so the UI camera unprojects it at
		// depth 0. The returned z is forced to 0 as well.
		Vector2 screenPos = Camera.main.WorldToScreenPoint(targetPosition);
		screenPos = uiCamera.ScreenToWorldPoint(screenPos);

		return new Vector3(screenPos.x, screenPos.y, 0.0f);
    }
    
    /// <summary>
    /// A friendly leader is raised 0.1 and then given the normal offset, for a net shift of x−0.55
    /// and y+0.4.
    /// </summary>
    Vector3 ComputeLeaderUIPosition(Identifier theIdentifier)
    {
        if (theIdentifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return Vector3.zero;
        }

        // リーダーが自分なら上に
        if (theIdentifier.TheTeam == Identifier.Team.My)
        {
            return ComputeUIPosition(theIdentifier.transform.position + Vector3.up * 0.1f);
        }

        // リーダーが敵なら左下に
        Vector3 offsetPosition = new Vector3(theIdentifier.transform.position.x - ItemOffsetX,
                                                 theIdentifier.transform.position.y - ItemOffsetY,
                                                 theIdentifier.transform.position.z);

        // Subtracting the negative ItemOffsetX moves an enemy leader's marker 0.55 in +x and 0.3
        // down, with no further offset.
        return Compute2DPosition(offsetPosition);
    }

    /// <summary>
    /// The sprite is found as a sibling of the attack label. A range above 1 shows the bow and
    /// anything else shows the sword. Ids with no attack label are skipped.
    /// </summary>
    public void SetAttackSprite(int id, int range)
    {
        if (!attackLabels.ContainsKey(id))
        {
            return;
        }

        Transform transformSprite = attackLabels[id].transform.parent.FindChild(SpriteNameAttack);
        if (transformSprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        UISprite sprite = transformSprite.GetComponent<UISprite>();
        if (sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        if (range > 1)
        {
            sprite.spriteName = SpriteNameBow;
        }
        else
        {
            sprite.spriteName = SpriteNameSword;
        }
    }

    // 必要な情報を入力
    public void SetLabel(int id, int attack, int health) 
	{
        // Attack is written only where an attack label exists. Health is checked separately, so
        // attackless units still get their health updated.
        if (attackLabels.ContainsKey(id))
        {
            attackLabels[id].text = attack.ToString();
        }
        if (!healthLabels.ContainsKey(id))
        {
            return;
        }

        // Health is clamped for display. For example, 150 shows "99", −100 shows "−100", and −101
        // shows "-".
        if (health > MaxHealth)
        {
            healthLabels[id].text = MaxHealth.ToString();
        }
        else if (health < -100)
        {
            healthLabels[id].text = "-";
        }
        else
        {
            healthLabels[id].text = health.ToString();
        }
    }

    // 必要な情報を入力
    public void SetLabelSign(int id, string sign)
    {
        // The same sign string goes into both labels, wherever each exists.
        if (attackLabels.ContainsKey(id))
        {
            attackLabels[id].text = sign;
        }
        if (!healthLabels.ContainsKey(id))
        {
            return;
        }
        healthLabels[id].text = sign;
    }

    /// <summary>
    /// Only the attack label is recoloured. Ids without one are ignored.
    /// </summary>
    public void SetLabelColor(int id, Color color)
    {
        if (!attackLabels.ContainsKey(id))
        {
            return;
        }
        attackLabels[id].color = color;
    }

    public void SetActive(int id, bool active)
    {
        if (!items.ContainsKey(id))
        {
            return;
        }

        items[id].SetActive(active);
    }

    // 指定されたユニットラベルを生成
    public void CreateLabel(int id, Ability ability)
    {
        // An id that already has a marker is ignored, so calling this again cannot create a second
        // instance.
        if (items.ContainsKey(id))
        {
            return;
        }

        if (prefabs == null || unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        GameObject prefab = GetPrefab((int)PrefabType.UnitItem);
        if (IsLeader(id))
        {
            prefab = GetPrefab((int)PrefabType.LeaderItem);
        }

        // The prefab is parented under this window, so its position follows the UI camera space
        // computed in Compute2DPosition.
        GameObject instance = NGUITools.AddChild(gameObject, prefab);
        if (instance == null)
      	 {
            return;
        }
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(instance.transform);

        // The marker is registered before its children are scanned. It therefore stays in items
        // even if none of its children carries a label.
        items.Add(id, instance);

        // 各標記をコンポーネントとして取得
        foreach (Transform theTransform in instance.transform)
        {
            AddLabel(id, theTransform, ability);

            // For a unit without attack, the attack child is hidden and the whole marker is
            // enlarged by ScaleRate (1.2).
            if (!theTransform.name.Contains("Attack"))
            {
                continue;
            }

            // 攻撃力なしキャラクターなら攻撃力ラベルは非表示
            if (ability.Attack > 0)
            {
                continue;
            }
            theTransform.gameObject.SetActive(false);
            instance.transform.localScale = Vector3.one * ScaleRate;
        }
    }

    /// <summary>
    /// Returns false, and logs, for ids unknown to UnitManager. Such ids, including items found
    /// only through ItemManager, get the unit prefab and normal positioning.
    /// </summary>
    bool IsLeader(int id)
    {
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return false;
        }

        Identifier identifier = unitManager.Id.Find(id);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return false;
        }
            
        if (identifier.IsLeader())
        {
            return true;
        }
        return false;            
    }

    // 指定されたユニットラベルを生成
    void AddLabel(int id, Transform theTransform, Ability ability)
    {
        if (theTransform == null)
        {
            return;
        }

        // Children without a UILabel, such as sprites, are skipped.
        UILabel label = theTransform.GetComponent<UILabel>();
        if (label == null)
        {
            return;
        }

        // 名前を参照して変数に格納　一つのプレハブを使い回しているので命名規則を守りラベルを置くように設定
        if (theTransform.name.Contains(AttackJudgementWnd.Label.LabelHealth.ToString()))
        {
            // Children named after the health label go to healthLabels. Any other labelled child
            // becomes the attack label, but only when attack is above 0. A second matching child
            // under one marker would make Add throw on the repeated id.
            healthLabels.Add(id, label);
        }
        else
        {    // 攻撃力ラベルは攻撃力がある場合のみ
            if (ability.Attack > 0)
            {
                attackLabels.Add(id, label);
            }
        }
    }

    // 指定ラベルを削除
    public void RemoveLabel(int id)
    {
        if (!items.ContainsKey(id))
        {
            return;
        }
        // The instance is removed from all three dictionaries before it is destroyed, so no setter
        // can reach it afterwards.
        GameObject item = items[id];

        items.Remove(id);
        healthLabels.Remove(id);
        attackLabels.Remove(id);

        Destroy(item);
    }

    // 全ラベルを削除
    public void RemoveAllLabel()
    {
        // The label maps are cleared, then each instance is destroyed, and finally the id map is
        // emptied.
        healthLabels.Clear();
        attackLabels.Clear();

        foreach (var item in items)
        {
            Destroy(item.Value);
        }
        items.Clear();
    }

    // ユニット見た目の演出設定
    public void SetTweenScale(int id)
    {
        // Only attack labels have this tween. Rewinding before PlayForward makes repeated calls
        // restart the pulse from its start.
        if (!attackLabels.ContainsKey(id))
        {
            return;
        }

        TweenScale attackScale = attackLabels[id].GetComponent<TweenScale>();
        if (attackScale == null)
        {
            return;
        }

        attackScale.enabled = true;
        attackScale.ResetToBeginning();
        attackScale.PlayForward();

    }
}
