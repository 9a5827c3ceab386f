using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 범위 윈도우
/// </summary>
public class RangeWnd : Wnd
{
    /// <summary>
    /// 프리팹 이름
    /// </summary>
    enum PrefabName
    {
        /// <summary>
        /// Members are cast to int and passed to GetPrefab, so their order is the prefab index.
        /// </summary>
        RangeItem, // 범위 아이템
        RangeTile, // 범위 타일
    }

    #region 상수

    /// <summary>
    /// 상수: 아이템 간격
    /// </summary>
    public const int Interval = 21;

    /// <summary>
    /// 상수: 스프라이트 명 빨강
    /// </summary>
    public const string SpriteNameRangeRed = "BookRangeRed";

    /// <summary>
    /// Green is used for skill tiles.
    /// </summary>
    public const string SpriteNameRangeGreen = "BookRangeGreen";

    /// <summary>
    /// Blue is used for move tiles.
    /// </summary>
    public const string SpriteNameRangeBlue = "BookRangeBlue";

    /// <summary>
    /// RangeCreateTile uses the literal "BookRangePuple" for explosion tiles, so renaming this
    /// constant alone changes nothing there.
    /// </summary>
    public const string SpriteNameRangePuple = "BookRangePuple";

    /// <summary>
    /// Orange marks attack tiles that are not at exact orthogonal range. Red marks the exact-range
    /// ones.
    /// </summary>
    public const string SpriteNameRangeOrange = "BookRangeOrange";

    /// <summary>
    /// 상수: 게임오브젝트 명 범위
    /// </summary>
    public const string GameObjectNameRange = "Range";

    /// <summary>
    /// 상수: 게임오브젝트 명 제목 라벨
    /// </summary>
    public const string GameObjectNameLabelTitle = "LabelTitle";

    /// <summary>
    /// 상수: 게임오브젝트 명 반 공격 라벨
    /// </summary>
    public const string GameObjectNameLabelHalfAttack = "LabelHalfAttack";

    #endregion

    /// <summary>
    /// 게임오브젝트 명 라벨 아이콘
    /// </summary>
    private const string GameObjectNameLabelIcon = "LabelIcon";

    /// <summary>
    /// 게임오브젝트 명: 아이템들
    /// </summary>
    private const string GameObjectNameItems = "PanelRange/Items";

    /// <summary>
    /// 게임오브젝트 명: 스프라이트 오렌지
    /// </summary>
    private const string GameObjectNameSpriteOrange = "SpriteOrange";

    /// <summary>
    /// 아이템 Transform
    /// </summary>
    private Transform transformItems;

    /// <summary>
    /// 기술 트랜스폼
    /// </summary>
    private Transform skill;

    /// <summary>
    /// 기술폭발 트랜스폼
    /// </summary>
    private Transform skillExplosion;

    /// <summary>
    /// 카드 정보 매니저
    /// </summary>
    private CardInfoManager cardInfoManager;

    /// <summary>
    /// 범위 타일
    /// </summary>
    private RangeCreateTile rangeCreateTile;

    /// <summary>
    /// 유닛 능력치
    /// </summary>
    private Ability ability;

    /// <summary>
    /// 타입 설정
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.BookRange;
    }

    /// <summary>
    /// 유닛타입 설정
    /// </summary>
    /// <param name="type">유닛타입</param>
    public void SetAbility(Identifier.Type type)
    {
        // Call this after OnInit, which sets cardInfoManager, and before the window is shown. A
        // null ability makes ActiveRange draw nothing.
        ability = cardInfoManager.GetAbility(type);
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    protected override void OnInit()
    {
        // 카드 정보 매니저 찾기
        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        // Each failed lookup returns early, so rangeCreateTile.OnInit never runs. The ErrorLog
        // number tells which lookup failed.
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // 아이템 트랜스폼 찾기
        transformItems = transform.FindChild(GameObjectNameItems);
        if (transformItems == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 기술 트랜스폼 찾기
        skill = transform.FindChild("PanelRange/Skill");
        if (skill == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // 기술폭발 트랜스폼 찾기
        skillExplosion = transform.FindChild("PanelRange/SkillExplosion");
        if (skillExplosion == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // 범위 타일 컴포넌트 찾기
        rangeCreateTile = transform.GetComponent<RangeCreateTile>();
        if (rangeCreateTile == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        // This sets the target coordinate that CreateExplosionTile needs.
        rangeCreateTile.OnInit();
    }

    /// <summary>
    /// 보여주기
    /// </summary>
    protected override void OnShow()
    {
        if (transformItems == null || skill == null || skillExplosion == null)
        {
            return;
        }

        // 아이템들 제거
        NGUITools.DestroyChildren(transformItems);

        // 기술, 기술폭발 비활성화
        skill.gameObject.SetActive(false);
        // Both panels are hidden on every show and re-enabled only when the current ability has
        // those coordinates. This keeps a previous unit's skill view from lingering.
        skillExplosion.gameObject.SetActive(false);

        // 범위 활성화
        ActiveRange();
    }

    /// <summary>
    /// 범위 활성화
    /// </summary>
    void ActiveRange()
    {
        if (ability == null)
        {
            return;
        }

        // 공격 좌표 리스트
        IList<Coordinate> coordinates = ability.GetAttackCoordinates();
        if (coordinates != null)
        {
            // The attack item is the only one that shows the orange half-attack sprite. The move
            // item sits 180 pixels to its right.
            GameObject attackItem = CreateItem(new Vector2(-320, 168), TextType.LoadingTipWnd_SetLabels_Tip09_02, true);
            if (attackItem == null)
            {
                // A failed attack item returns before the move, skill and explosion ranges are
                // drawn.
                return;
            }

            // A null coordinate list skips that whole section. Skill and explosion reuse fixed
            // transforms instead of creating items.
            MarkRange(attackItem.transform, "Attack", coordinates);
        }

        // 이동 좌표 리스트
        coordinates = ability.GetMoveCoordinates();
        if (coordinates != null)
        {
            GameObject moveItem = CreateItem(new Vector2(-140, 168), TextType.LoadingTipWnd_SetLabels_Tip09_01, false);
            if (moveItem == null)
            {
                return;
            }

            MarkRange(moveItem.transform, "Move", coordinates);
        }

        // 스킬 좌표 리스트
        coordinates = ability.GetSkillCoordinates();
        if (coordinates != null)
        {
            skill.gameObject.SetActive(true);
            MarkRange(skill, "Skill", coordinates);
        }

        // 스킬폭발 좌표 리스트
        coordinates = ability.GetSkillExplosionCoordinates();
        if (coordinates != null)
        {
            skillExplosion.gameObject.SetActive(true);
            MarkRange(skillExplosion, "SkillExplosion", coordinates);
        }
    }

    /// <summary>
    /// 아이템 생성
    /// </summary>
    /// <param name="position">생성 위치</param>
    /// <param name="textType">텍스트 타입</param>
    /// <param name="attack">공격무기 유무</param>
    GameObject CreateItem(Vector2 position, TextType textType, bool attack)
    {
        if (transformItems == null)
        {
            return null;
        }

        // 아이템 생성
        GameObject instantiatedItem = NGUITools.AddChild(transformItems.gameObject, GetPrefab((int)PrefabName.RangeItem));
        if (instantiatedItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return null;
        }

        // 아이템 위치 이동
        instantiatedItem.transform.localPosition = position;

        // 제목 라벨 업데이트
        UILabel uiLabelTitle = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabelTitle, instantiatedItem.transform);
        // Returning null makes ActiveRange stop. The child already added stays under Items until
        // the next OnShow clears it.
        if (uiLabelTitle == null)
        {
            return null;
        }
        uiLabelTitle.text = MonoSingleton<TextManager>.Instance.GetValue(textType);

        // 폰트 적용
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(instantiatedItem.transform);

        // 스프라이트 (오렌지) 트렌스폼 찾기
        Transform spriteOrange = instantiatedItem.transform.FindChild(GameObjectNameSpriteOrange);
        if (spriteOrange == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return null;
        }

        // 라벨 반공격 업데이트
        UILabel uiLabelHalfAttack = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabelHalfAttack, spriteOrange);
        if (uiLabelHalfAttack == null)
        {
            return null;
        }
        uiLabelHalfAttack.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.RangeWnd_CreateItem01);

        // 스프라이트 사용 유무 활성화
        spriteOrange.gameObject.SetActive(attack);

        return instantiatedItem;
    }

    /// <summary>
    /// 범위 표시
    /// </summary>
    /// <param name="theTransform">타일을 배치시키는 Transform</param>
    /// <param name="childName">생성시키기 위한 부모객체(Range하위)</param>
    /// <param name="coordinates">좌표 리스트</param>
    void MarkRange(Transform theTransform, string childName, IList<Coordinate> coordinates)
    {
        // 일단 다 지운다
        DestroyChilds(theTransform);
       
        // Old tiles are cleared first, even when the prefab lookup or the childName below fails.
        GameObject prefab = GetPrefab((int)PrefabName.RangeTile);
        if (prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // These names must match the strings ActiveRange passes. An unknown name logs 2 and leaves
        // the Range child empty.
        if (childName == "Attack")
        {
            rangeCreateTile.CreateAttackTile(theTransform, coordinates, ability, prefab);
        }
        else if (childName == "Move")
        {
            rangeCreateTile.CreateTiles(theTransform, coordinates, ability, prefab, SpriteNameRangeBlue);
        }
        else if (childName == "Skill")
        {
            rangeCreateTile.CreateTiles(theTransform, coordinates, ability, prefab, SpriteNameRangeGreen);
        }
        else if (childName == "SkillExplosion")
        {
            rangeCreateTile.CreateExplosionTile(theTransform, coordinates, ability, prefab);
        }
        else
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
        }
        
        return;
    }
    
    /// <summary>
    /// 모두 제거
    /// </summary>
    /// <param name="theTransform">트랜스폼</param>
    void DestroyChilds(Transform theTransform)
    {
        if (theTransform == null)
        {
            return;
        }
        // Only the children of "Range" are removed. Labels and other children of the item stay.
        Transform range = theTransform.FindChild(GameObjectNameRange);
        if(range == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        NGUITools.DestroyChildren(range);
    }
}
