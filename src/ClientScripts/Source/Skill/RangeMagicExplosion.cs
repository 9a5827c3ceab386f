/*
 * Turns a chosen magic tile into the centre of an explosion area and turns a second press on that
 * same spot into a magic action. Click sends each mark press to the handler registered for it in
 * clickMethods. A MarkMagic press stores the tile in targetMapIndex, and GetTargetMapIndex returns
 * that tile as the centre for the explosion coordinates. IsActive stays false while targetMapIndex
 * is -1.
 */
using System.Collections;
using System.Collections.Generic;

//***********************************************************
// RangeMagicExplosion
// 마법 폭발 범위 (MarkMagicExplosion). 마법 타일을 고른 뒤 그 자리 기준으로 폭발 좌표를 표시하고,
// 같은 자리를 한 번 더 누르면 마법을 실행한다 (Conduct.Type.Magic).
// 대상 고르기는 RangeMagic 이 한다.
//***********************************************************
public class RangeMagicExplosion : Range
{
    protected override int GetTargetMapIndex()
    {
        return targetMapIndex;
    }

    protected override IList<Coordinate> GetCoordinates()
    {
        return ability.GetMagicExplosionCoordinates();
    }

    protected override Identifier.Type GetActiveMark(int mapIndex)
    {
        return Identifier.Type.MarkMagicExplosion;
    }

    protected override Identifier.Type GetInactiveMark(int mapIndex)
    {
        return Identifier.Type.MarkMagicExplosionOff;
    }

    protected override void OnInit()
    {
        clickMethods.Clear();
        clickMethods.Add(Identifier.Type.MarkMagic, OnClickMarkMagic);
        clickMethods.Add(Identifier.Type.MarkMagicExplosion, OnClickMarkMagicExplosion);
    }

    protected override bool IsActive()
    {
        if (targetMapIndex == -1)
            return false;

        return true;
    }

    public override Conduct.Type Click(Identifier.Type markType, int mapIndex)
    {
        if (clickMethods.ContainsKey(markType))
        {
            return clickMethods[markType](mapIndex);
        }

        // A mark with no registered handler resets the centre to -1, so IsActive reports false
        // until a tile is chosen again.
        targetMapIndex = -1;

        return Conduct.Type.None;
    }

    protected Conduct.Type OnClickMarkMagic(int mapIndex)
    {
        targetMapIndex = mapIndex;

        return Conduct.Type.None;
    }

    /// <summary>
    /// Example: after a MarkMagic press on tile 12, pressing explosion tile 12 returns Magic.
    /// Pressing tile 15 instead moves the centre to 15 and returns None, so a further press on 15
    /// is needed to confirm.
    /// </summary>
    protected Conduct.Type OnClickMarkMagicExplosion(int mapIndex)
    {
        if (targetMapIndex == mapIndex)
            return Conduct.Type.Magic;

        targetMapIndex = mapIndex;

        return Conduct.Type.None;
    }
}
