/// <summary>
/// Marks a tile tied to a buff. Once SetCheckBuff hands it the buff, OnUpdate checks that reference
/// and removes the item when it is null, and Clear removes the buff along with the item. Picking
/// the item up consumes the tile's acquire record, logs the pickup and removes the item.
/// </summary>
public class ItemShadowNinja : Item
{
    private enum SubState
    {
        None,
        ProcessCheckBuff,
    }

    private SubState subState;
    private Buff     buffShadowNinja;

    private PlayLogger playLogger;

    public void SetCheckBuff(Buff buff)
    {
        // Starts the buff check that OnUpdate runs.
        subState = SubState.ProcessCheckBuff;
        buffShadowNinja = buff;
    }

    protected override void SetType()
    {
        identifier.TheType = Identifier.Type.ItemShadowNinja;
    }

    protected override void OnInit(int theOwnerId)
    {
        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>();
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public void LookAt(UnityEngine.Vector3 casterPosition)
    {
        // Turns the item to face the given caster position.
        transform.LookAt(casterPosition);
    }

    protected override bool OnAcquire()
    {
        if (!itemAcquireManager.Have(identifier.MapIndex))
            return false;
        itemAcquireManager.Remove(identifier.MapIndex);

        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        playLogger.LogItem(identifier);
        ClearLive();

        return true;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessCheckBuff)
            OnProcessCheckBuff();
    }

    private void OnProcessCheckBuff()
    {
        if (buffShadowNinja != null)
            return;
        ClearLive();
    }

    public override void Clear()
    {
        // With no buff assigned there is nothing to remove.
        if (buffShadowNinja == null)
            return;

        buffShadowNinja.ClearLive();
    }

    public override string GetExplanation()
    {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.ItemShadowNinja_GetExplanation);
    }

}
