/*
 * Pushes a unit along an arc to a target tile, reusing the trapper's state machine with its own
 * rotation, move and end steps. The item first turns to face away from rotatePosition, then runs
 * the start animation. It then arcs the unit to identifierTile while the unit's field UI follows.
 * After the animation is nearly over it syncs the unit and removes itself.
 */
using UnityEngine;

public class ItemShover : ItemTrapper
{
    protected override void SetType()
    {
        identifier.TheType = Identifier.Type.ItemShover;
    }

    /// <summary>
    /// Left empty, so no fire id is set from the owner.
    /// </summary>
    protected override void SetFireId(int theOwnerId)
    {
    }

    protected override void OnUpdate()
    {
        if (state == State.ProcessRotation)
            OnProcessRotation();
        else if (state == State.ActionPrepare)
            OnActionPrepare();
        else if (state == State.ProcessStartAnimation)
            OnProcessStartAnimation();
        else if (state == State.ActionUpdate)
            OnActionUpdate();
        else if (state == State.ProcessMove)
            OnProcessMove();
        else if (state == State.ProcessEnd)
            OnProcessEnd();
    }

    protected void OnProcessRotation()
    {
        // The facing direction points from rotatePosition toward the item, that is, away from it;
        // the turn rate is ten times the frame time.
        Quaternion targetRotation = Quaternion.LookRotation(transform.position - rotatePosition, Vector3.up);
        Quaternion newRotation    = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 10.0f);
        // The rotation counts as done once Slerp no longer changes it; without a target tile the
        // chain stops there.
        if (newRotation != transform.rotation)
            transform.rotation = newRotation;
        else if (identifierTile == null)
            state = State.None;
        else
            state = State.ProcessStartAnimation;
    }

    protected override void OnProcessMove()
    {
        if (gameWnd == null || identifierReceiver == null)
            return;

        if (identifierReceiver.TheState == Identifier.State.Die)
        {
            state = State.None;
            return;
        }

        // Keeps the field UI on the unit for every step of the arc.
        gameWnd.TheFieldUnitWnd.SetPosition(identifierReceiver.Id, identifierReceiver.transform.position);

        if (arcMover.Update())
            return;

        // Snaps the unit exactly onto the tile when the arc ends.
        identifierReceiver.transform.position = identifierTile.transform.position;
        state = State.ProcessEnd;
    }

    protected override void OnProcessEnd()
    {
        if (animatorItem == null || identifierReceiver == null)
            return;

        // Waits until the animation is at least 90% through before syncing.
        if (animatorItem.GetCurrentNormalizedTime() < 0.9f)
            return;

        SendSyncUnit(identifierReceiver);

        ClearLive();
        state = State.None;
    }

    public override void ActionTurn()
    {
        live--;
        if (live > 0)
            return;
    }

    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ItemShover_GetExplanation), live);
    }

    public override bool IsMoveItem()
    {
        return true;
    }
}
