using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 범위 설정 타일
/// </summary>
public class RangeCreateTile : MonoBehaviour
{
    /// <summary>
    /// 타겟 맵 위치 인덱스
    /// </summary>
    const int targetMapIndex = 20;
    /// <summary>
    /// Used only by CheckDirection. Its column from MapManager.GetX is compared with the target's
    /// column.
    /// </summary>
    const int IdentifierMapIndex = 14;
    /// <summary>
    /// 최대 위치
    /// </summary>
    const int MaxRange = 3;
    /// <summary>
    /// 최소 위치
    /// </summary>
    const int MaxRangeInverse = MaxRange * -1;
    /// <summary>
    /// The AreaEffect fill uses rows rowMin up to rowMax, with rowMax exclusive, so rows 0 to 3.
    /// </summary>
    const int rowMin = 0;
    const int rowMax = 4;
    const int colMin = -3;
    const int colMax = 4;
    
    /// <summary>
    /// 타겟 맵 인덱스 좌표
    /// </summary>
    Coordinate coordinateTargetMap;

    /// <summary>
    /// 초기화
    /// </summary>
    public void OnInit()
    {
        // This must run before CreateExplosionTile, which adds this coordinate to each explosion
        // coordinate to get a map index. RangeWnd calls it from its own OnInit.
        coordinateTargetMap = new Coordinate();
        if (coordinateTargetMap == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 타겟 맵 위치 설정
        coordinateTargetMap.SetCoordinate(targetMapIndex);
    }

    /// <summary>
    /// 타일 배치
    /// </summary>
    /// <param name="theTransform">타일 배치 Transform</param>
    /// <param name="coordinates">좌표 목록</param>
    /// <param name="ability">유닛 능력치</param>
    /// <param name="theGameObject">타일 GameObject</param>
    /// <param name="theSpriteName">스프라이트 명</param>
    public void CreateTiles(Transform theTransform, IList<Coordinate> coordinates, Ability ability, GameObject theGameObject, string theSpriteName)
    {
        // Any null argument stops the whole layout before a single tile is created.
        if (theTransform == null || coordinates == null || ability == null || theGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 타일 배경 트랜스폼 찾기
        Transform transformRange = theTransform.FindChild("Range");
        // Tiles go under the "Range" child. RangeWnd.DestroyChilds clears that child before each
        // redraw, so tiles do not pile up.
        if (transformRange == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 타일 배치
        for (int i = 0; i < coordinates.Count; ++i)
        {
            // 배치범위 제한(총 49칸 배치되므로 범위 제한 필요)
            if (coordinates[i].X < MaxRangeInverse || coordinates[i].X > MaxRange ||
            coordinates[i].Y < MaxRangeInverse || coordinates[i].Y > MaxRange)
            {
                // A coordinate outside -3..3 on either axis is dropped, e.g. (4, 0) or (0, -4).
                continue;
            }

            // 공격범위가 어둠기사공격처럼 위 아래 2줄로 나뉘어져있을때, 중앙의 타일이 비어있을때
            if (ability.SkillRange >= 5)
            {
                // 범위 인덱스 (0, 0)  = 비어 있어야 함
                if (coordinates[i].X == 0 && coordinates[i].Y == 0)
                {
                    // With SkillRange below 5 the centre (0, 0) is drawn like any other
                    // coordinate.
                    continue;
                }
            }

            AddCreateSpriteTile(transformRange, theGameObject, coordinates[i].X, coordinates[i].Y, theSpriteName);
        }
    }

    /// <summary>
    /// 타일 배치
    /// </summary>
    /// <param name="transform">타일트랜스폼</param>
    /// <param name="prefab">배치 타일 프리팹</param>
    /// <param name="tileX">타일 X 좌표</param>
    /// <param name="tileY">타일 Y 좌표</param>
    void AddCreateSpriteTile(Transform transform, GameObject prefab, int tileX, int tileY, string SpriteName)
    {
        if (transform == null || prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 타일 배치
        GameObject instantiatedItem = NGUITools.AddChild(transform.gameObject, prefab);
        if (instantiatedItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Grid units become local pixels with a step of RangeWnd.Interval (21), so tile (-2, 3)
        // sits at (-42, 63).
        int posX = tileX * RangeWnd.Interval;
        int posY = tileY * RangeWnd.Interval;
        instantiatedItem.transform.localPosition = new Vector3(posX, posY);

        // 스프라이트 설정
        SetSprite(instantiatedItem.transform, SpriteName);

        // 폰트 적용
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(instantiatedItem.transform);
    }

    /// <summary>
    /// 스프라이트 명 설정
    /// </summary>
    /// <param name="theTransform">트랜스폼</param>
    /// <param name="theSpriteName">스프라이트 명</param>
    void SetSprite(Transform theTransform, string theSpriteName)
    {
        // A null transform returns without logging. A missing UISprite below is logged.
        if(theTransform == null)
        {
            return;
        }

        UISprite uiSprite = theTransform.GetComponent<UISprite>();
        if (uiSprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        uiSprite.spriteName = theSpriteName;
    }

    /// <summary>
    /// 공격 범위 타일 배치
    /// </summary>
    public void CreateAttackTile(Transform theTransform, IList<Coordinate> coordinates, Ability ability, GameObject theGameObject)
    {
        if (theTransform == null || coordinates == null || ability == null || theGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 타일 배경 트랜스폼 찾기
        Transform transformRange = theTransform.FindChild("Range");
        if (transformRange == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 타일 배치
        for (int i = 0; i < coordinates.Count; ++i)
        {
            // 배치 범위
            int coordinateX = Mathf.Abs(coordinates[i].X * RangeWnd.Interval);
            int coordinateY = Mathf.Abs(coordinates[i].Y * RangeWnd.Interval);

            // Both sides are scaled by Interval, so this tests |X| or |Y| against AttackRange.
            // With AttackRange 2, (2, 0) and (0, -2) turn red and (1, 1) and (2, 1) orange. Unlike
            // CreateTiles, there is no -3..3 clip and no centre skip.
            int attackRange = ability.AttackRange * RangeWnd.Interval;

            // 정확히 사거리 위치(색상)
            if ((coordinateX == attackRange && coordinateY == 0) ||
                (coordinateY == attackRange && coordinateX == 0))
            {
                AddCreateSpriteTile(transformRange,
                    theGameObject,
                    coordinates[i].X,
                    coordinates[i].Y,"BookRangeRed");
            }
            else
            {
                AddCreateSpriteTile(transformRange,
                    theGameObject,
                    coordinates[i].X,
                    coordinates[i].Y,"BookRangeOrange");
            }
        }
    }

    /// <summary>
    /// Draws explosion tiles in purple. AreaEffect ignores the coordinate list and fills columns
    /// -3..3 across rows 0..3, which is 28 tiles. Other types draw each coordinate with X and Y
    /// swapped.
    /// </summary>
    public void CreateExplosionTile(Transform theTransform, IList<Coordinate> coordinates, Ability ability, GameObject theGameObject)
    {
        if (theTransform == null || coordinates == null || ability == null || theGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 타일 배경 트랜스폼 찾기
        Transform transformRange = theTransform.FindChild("Range");
        if (transformRange == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        if(ability.OneDirectionSkill == Ability.OneDirectSkill.AreaEffect)
        {
            for (int i = MaxRangeInverse; i <= MaxRange; ++i)
            {
                for (int j = rowMin; j < rowMax; ++j)
                {
                    AddCreateSpriteTile(transformRange, theGameObject, i, j, "BookRangePuple");
                }
            }
        }
        else
        {
            foreach (Coordinate coordinate in coordinates)
            {
                // Normal skills skip direction filtering. Every other type turns the coordinate
                // into a map index relative to the target and drops it when CheckDirection rejects
                // it.
                if (ability.OneDirectionSkill != Ability.OneDirectSkill.Normal)
                {
                    int mapIndex = coordinate.PlusMapIndex(coordinateTargetMap);
                    if (IsSkip(mapIndex, ability.OneDirectionSkill))
                    {
                        continue;
                    }
                }
                //Y축과 X축이 맞바뀌어보이므로 맞바꿔서 넣어준다
                if (coordinate.X >= rowMax || coordinate.Y >= rowMax)
                {
                    // Only X or Y of 4 or more is clipped here. Negative values pass through.
                    continue;
                }
                // The swap means coordinate (1, 2) lands at column 2, row 1, which is local (42,
                // 21).
                AddCreateSpriteTile(transformRange, theGameObject, coordinate.Y, coordinate.X, "BookRangePuple");
            }
        }


    }

    /// <summary>
    /// 해당 좌표의 맵 인덱스가 범위에 포함되는지 아닌지 검사
    /// </summary>
    /// <param name="mapIndex">맵 인덱스</param>
    /// <param name="oneDirectSkill">일방 형태</param>
    bool IsSkip(int mapIndex, Ability.OneDirectSkill oneDirectSkill)
    {
        // True means the coordinate is dropped. This is the exact negation of CheckDirection.
        if (!CheckDirection(mapIndex, oneDirectSkill))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 좌표의 방향 검사
    /// </summary>
    /// <param name="mapIndex">맵 인덱스</param>
    /// <param name="oneDirectSkill">일방 형태</param>
    bool CheckDirection(int mapIndex, Ability.OneDirectSkill oneDirectSkill)
    {
        // 자기 위치는 무조건 포함 시킨다
        int result = mapIndex - targetMapIndex;
        // result is the offset from the target index 20. Zero is the target itself, which is kept
        // for every direction type.
        if (result == 0)
        {
            return true;
        }

        // The column test uses only two constants, so it gives the same answer for every
        // coordinate. When it fails, Vertical and Horizontal keep only the centre.
        if (oneDirectSkill == Ability.OneDirectSkill.Vertical)
        {
            //위쪽
            if (MapManager.GetX(targetMapIndex) == MapManager.GetX(IdentifierMapIndex)
                && result > 0 && result < 6)
            {
                // Vertical keeps offsets 1 through 5, e.g. map indices 21 to 25.
                return true;
            }
        }
        else if (oneDirectSkill == Ability.OneDirectSkill.Horizontal)
        {
            //좌우 검사
            if (MapManager.GetX(targetMapIndex) == MapManager.GetX(IdentifierMapIndex) && IsInRange(mapIndex, MaxRangeInverse + MaxRangeInverse, MaxRange + MaxRange))
            {
                // Horizontal keeps only offsets of exactly -6 and +6 (indices 14 and 26), not the
                // span between them.
                return true;
            }
        }
        else if (oneDirectSkill == Ability.OneDirectSkill.HalfCross)
        {
            //중심기준으로좌우상하대각선중심제외
            if (mapIndex - targetMapIndex != 1)
            {
                // HalfCross keeps every offset except +1.
                return true;
            }
        }
        
        // Any other direction type keeps only the centre.
        return false;
    }

    /// <summary>
    /// 해당 맵 인덱스가 좌우측 3,-3 위치에 있는지 판단
    /// </summary>
    /// <param name="mapIndex">맵 인덱스</param>
    /// <param name="min">최소값 (-3-3=-6)</param>
    /// <param name="max">최대값 (3+3=6)</param>
    bool IsInRange(int mapIndex, int min, int max)
    {
        // Only the two end points match, targetMapIndex + min and targetMapIndex + max.
        if (mapIndex == targetMapIndex + min)
        {
            return true;
        }
        if (mapIndex == targetMapIndex + max)
        {
            return true;
        }
        return false;
    }
}
