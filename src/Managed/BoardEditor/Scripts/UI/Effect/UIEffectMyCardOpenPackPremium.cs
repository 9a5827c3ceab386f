/// <summary>
/// Pack-opening effect that matches UIEffectMyCardOpenPack except for its effect type.
/// </summary>
public class UIEffectMyCardOpenPackPremium : UIEffectMyCardOpenPack
{
    protected override void SetType()
    {
        type = Type.UIMyCardOpenPackPremium;
    }
}
