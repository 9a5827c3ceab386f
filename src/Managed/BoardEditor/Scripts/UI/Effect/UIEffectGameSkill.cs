/// <summary>
/// Reuses UIEffectGameLeaderDead behaviour under its own effect type, with GetLength returning 2.3.
/// </summary>
public class UIEffectGameSkill : UIEffectGameLeaderDead
{
    protected override void SetType()
    {
        type = Type.UIGameSkill;
    }

    protected override float GetLength()
    {
        return 2.3f;
    }
}
