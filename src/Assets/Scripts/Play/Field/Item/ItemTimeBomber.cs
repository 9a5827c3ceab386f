/*
 * Places a bomb that explodes, when its turns run out, over the TimeBomber card's pattern of tiles
 * around its own tile. OnInit pre-creates a suspended pair of weapons from the owner for every
 * pattern tile inside the map. Each pair is a Skill01 weapon kept in dummyFireId and a
 * SkillExplosion01 weapon kept in fireId at the same list position. ActionTurn counts down,
 * switches the animation near the end and calls FireWeapon. FireWeapon plays an effect on every
 * in-map tile and refires one pair against each enemy unit on the field there. Clear ends any
 * weapons still held.
 */
using System.Collections.Generic;

public class ItemTimeBomber : Item
{
    private AnimatorItem  animatorItem;
    private UnitManager unitManager;
    private WeaponManager weaponManager;
    private PlayLogger playLogger;
    private EffectManager effectManager;
    private BuffManager buffManager;
    private MapManager mapManager;

    /// <summary>
    /// Tile offsets relative to coordinateAttacked.
    /// </summary>
    private IList<Coordinate> skillExplosionCoordinates;
    private Ability         ability;
    /// <summary>
    /// Parallel to fireId: entry k of each list belongs to the same pair.
    /// </summary>
    private List<int>       dummyFireId  = new List<int>();
    private List<int>       fireId  = new List<int>();
    /// <summary>
    /// The item's own tile, set in OnInit and used as the origin of the explosion pattern.
    /// </summary>
    private Coordinate      coordinateAttacked = new Coordinate();

    protected override void SetType()
    {
        identifier.TheType = Identifier.Type.ItemTimeBomber;
    }

    /// <summary>
    /// Stops at the first missing dependency and logs its number; ownerId is set only when every
    /// step succeeds.
    /// </summary>
    protected override void OnInit(int theOwnerId)
    {
        animatorItem = GetComponent<AnimatorItem>();
        if (animatorItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        Identifier theOwner = unitManager.Id.Find(theOwnerId);
        if (theOwner == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        CardInfoManager cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        ability = cardInfoManager.GetAbility(Identifier.Type.TimeBomber);
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }

        skillExplosionCoordinates = ability.GetSkillExplosionCoordinates();
        if (skillExplosionCoordinates == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }

        // Uses the same out-of-map test and origin as FireWeapon, so pairs are created only for
        // tiles FireWeapon can reach. A 9-tile pattern on a corner tile with 5 offsets off the map
        // gives 4 pairs.
        coordinateAttacked.SetCoordinate(identifier.MapIndex);
        foreach (Coordinate coordinate in skillExplosionCoordinates)
        {
            if (MapManager.IsOutMap(coordinate.PlusX(coordinateAttacked.X), coordinate.PlusY(coordinateAttacked.Y)))
                continue;
            WeaponManager.ReturnValue returnValue = weaponManager.Fire(theOwner, null, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Suspend);
            dummyFireId.Add(returnValue.fireId);

            returnValue = weaponManager.Fire(theOwner, null, Weapon.Kind.SkillExplosion01, int.MaxValue, null, WeaponManager.FireState.Suspend);
            fireId.Add(returnValue.fireId);
        }

        ownerId = theOwnerId;
    }

    /// <summary>
    /// Instead of acquiring, it drops only the first finished trigger per call; the loop stops
    /// right after the removal, so the list is not enumerated after it changes.
    /// </summary>
    protected override void CheckAcquire()
    {
        if (identifier == null)
            return;

        foreach (ItemTriggerInfo trigger in triggerInfos)
        {
            if (!trigger.IsDone())
                continue;
            triggerInfos.Remove(trigger);
            break;
        }
    }

    protected override bool OnAcquire()
    {
        // Always succeeds, as a unit touching the bomb does not pick it up.
        return true;
    }

    public override void ActionTurn()
    {
        live--;
        // The acquire animation plays when live is 1 or lower. Starting at live 3, the second turn
        // plays it and the third turn fires.
        if (live <= 1)
            animatorItem.SetAnimation(AnimatorItem.Parameter.Acquire);

        if (live > 0)
            return;

        FireWeapon();
    }

    private void FireWeapon()
    {
        if (coordinateAttacked == null || skillExplosionCoordinates == null || ability == null || weaponManager == null || playLogger == null || buffManager == null || playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (Coordinate coordinate in skillExplosionCoordinates)
        {
            if (MapManager.IsOutMap(coordinate.PlusX(coordinateAttacked.X), coordinate.PlusY(coordinateAttacked.Y)))
                continue;
            // Map index of this pattern tile.
            int theMapIndex = coordinate.PlusMapIndex(coordinateAttacked);

            // The effect plays on each in-map tile whether or not a unit stands there.
            CreateEffect(theMapIndex);

            Identifier identifierAttacked = unitManager.MapIndex.Find(theMapIndex);
            if (identifierAttacked == null)
                continue;

            if (identifierAttacked.TheTeam == identifier.TheTeam)
                continue;

            if (identifierAttacked.TheState != Identifier.State.Field)
                continue;

            // Pairs are taken from the front whichever tile the unit is on, so this stops the loop
            // only when no pair remains.
            if (fireId.Count == 0)
            {
                break;
            }

            // When the dummy is a time bomber skill weapon, it is linked to its explosion weapon
            // before being refired from this item at the target.
            WeaponTimeBomberSkill weaponTimeBomberSkill = weaponManager.Find(dummyFireId[0]) as WeaponTimeBomberSkill;
            if (weaponTimeBomberSkill != null)
            {
                weaponTimeBomberSkill.SetFireWeaponId(fireId[0]);
            }

            weaponManager.ReFire(dummyFireId[0], identifier, identifierAttacked);

            // Removing both front entries keeps the two lists aligned.
            fireId.RemoveAt(0);
            dummyFireId.RemoveAt(0);

            playLogger.LogItem(identifier);
        }
        // The explosion sound plays once, even if no unit was hit.
        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundExplosionFire(), 0);
    }

    private void CreateEffect(int mapIndex)
    {
        Identifier identifier = mapManager.FindIdentifier(mapIndex);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        Effect effect = effectManager.Create(Effect.Type.GrenadeDie, identifier.transform, null, true, true);
        if (effect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public override void Clear()
    {
        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Ends the pairs left unused, one for each in-map tile without a hit enemy.
        ClearWeapon(fireId);
        ClearWeapon(dummyFireId);
    }

    private void ClearWeapon(List<int> fireIdList)
    {
        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (int weaponFireId in fireIdList)
        {
            Weapon weapon = weaponManager.Find(weaponFireId);
            if (weapon == null)
                continue;
            weapon.ClearLive();
        }
    }

    public override string GetExplanation()
    {
        // Shows the configured starting lives, not the current countdown.
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ItemTimeBomber_GetExplanation), GetXml().live);
    }
}
