/// <summary>
/// Hero rarity effect under its own type, with placement, particle setup and render queue handling
/// all inherited.
/// </summary>
public class UIEffectMyCardRarityLegend : UIEffectMyCardRarityHero
{
    protected override void SetType()
    {
        type = Type.UIMyCardRarityLegend;
    }
}
