/*
 * Turns a chosen skill tile into the centre of an explosion area and turns a second press on that
 * same spot into a skill action. Click sends each mark press to the handler registered for it in
 * clickMethods. A MarkSkill press stores the tile in targetMapIndex, and GetTargetMapIndex returns
 * that tile as the centre for the explosion coordinates. IsActive stays false while targetMapIndex
 * is -1.
 */
using System.Collections;
using System.Collections.Generic;

//***********************************************************
// RangeSkillExplosion
// 스킬 폭발 범위 (MarkSkillExplosion). 스킬 타일을 고른 뒤 그 자리 기준으로 폭발 좌표를 표시하고,
// 같은 자리를 한 번 더 누르면 스킬을 실행한다 (Conduct.Type.Skill).
// 기본: 폭발 범위는 모두 활성. 대상 고르기는 RangeSkill 이 한다.
//***********************************************************
public class RangeSkillExplosion : Range
{
    protected override int GetTargetMapIndex()
    {
        return targetMapIndex;
    }

    protected override IList<Coordinate> GetCoordinates()
    {
        return ability.GetSkillExplosionCoordinates();
    }

    protected override Identifier.Type GetActiveMark(int mapIndex)
    {
        return Identifier.Type.MarkSkillExplosion;
    }

    protected override Identifier.Type GetInactiveMark(int mapIndex)
    {
        return Identifier.Type.MarkSkillExplosionOff;
    }

    protected override void OnInit()
    {
        clickMethods.Clear();
        clickMethods.Add(Identifier.Type.MarkSkill, OnClickMarkSkill);
        clickMethods.Add(Identifier.Type.MarkSkillExplosion, OnClickMarkSkillExplosion);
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
        // until a skill tile is chosen again.
        targetMapIndex = -1;

        return Conduct.Type.None;
    }

    protected Conduct.Type OnClickMarkSkill(int mapIndex)
    {
        targetMapIndex = mapIndex;

        return Conduct.Type.None;
    }

    /// <summary>
    /// Example: after a MarkSkill press on tile 20, pressing explosion tile 20 returns Skill.
    /// Pressing tile 23 instead moves the centre to 23 and returns None, so a further press on 23
    /// is needed to confirm.
    /// </summary>
    protected Conduct.Type OnClickMarkSkillExplosion(int mapIndex)
    {
        if (targetMapIndex == mapIndex)
            return Conduct.Type.Skill;

        targetMapIndex = mapIndex;

        return Conduct.Type.None;
    }
}
