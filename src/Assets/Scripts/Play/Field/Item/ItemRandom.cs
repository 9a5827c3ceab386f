/*
 * Gives the unit that picks it up one of its suspended item buffs, then removes itself. If no unit
 * picks it up, it plays a destroy effect and sound when its turns run out.
 */
using System.Collections.Generic;

public class ItemRandom : Item
{
    private EffectManager  effectManager;
    private BuffManager buffManager;

    private PlayLogger playLogger;

    protected override void SetType()
    {
        identifier.TheType = Identifier.Type.ItemRandom;
    }

    protected override void OnInit(int theOwnerId)
    {
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>();
        if (buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>();
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    protected override bool OnAcquire()
    {
        // The acquire record for this tile is consumed first, and the item goes on only when one
        // exists.
        if (!itemAcquireManager.Have(identifier.MapIndex))
            return false;
        itemAcquireManager.Remove(identifier.MapIndex);

        if (buffManager == null || playLogger == null)
            return false;

        List<Buff.Type> list = new List<Buff.Type>
        {
            Buff.Type.ItemAttack,
            Buff.Type.ItemHealth,
            Buff.Type.ItemMove,
        };
        // Tries the types in list order and fires only the first suspended buff found. With
        // suspended Health and Move buffs, only Health fires. The pickup is logged only when a
        // buff fires.
        foreach (Buff.Type buffType in list)
        {
            Buff buff = buffManager.FindSuspend(identifierReceiver.Id, buffType);
            if (buff == null)
                continue;
            buff.Fire();
            playLogger.LogItem(identifier);
            break;
        }
        // The item is removed and true is returned even when no suspended buff was found.
        ClearLive();

        return true;
    }

    public override void ActionTurn()
    {
        live--;
        // The effect and sound play only on the turn live reaches exactly zero; this method does
        // not remove the item.
        if (live != 0)
            return;
        effectManager.Create(Effect.Type.ItemDestroy, transform, null, true, true);

        MonoSingleton<SoundManager>.Instance.Play((Sound.Type)GetXml().soundDestroyItem, 0);
    }

    public override string GetExplanation()
    {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.ItemRandom_GetExplanation);
    }
}
