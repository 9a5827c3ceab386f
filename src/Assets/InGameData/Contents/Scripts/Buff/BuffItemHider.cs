/*
 * Hides a unit for as long as it stays on the same spot: firing hides the unit's model children
 * and, for units not on the own team, its field-unit UI, and Clear shows them again. OnUpdate
 * calls ClearLive when the unit moves from the position saved in OnInit, leaves the Field state,
 * or has no caster. Otherwise it copies the remaining life from the caster's Item every update.
 */
using UnityEngine;

public class BuffItemHider : Buff
{
	Identifier identifier;
	Identifier identifierCaster;

	GameWnd gameWnd;

    Vector3 position = Vector3.zero;

    public BuffItemHider() : base() { }

    protected override void SetType()
	{
		type = Buff.Type.ItemHider;
		// Also tags the buff with the Hider identifier type.
		identifierType = Identifier.Type.Hider;
	}

	protected override void OnInit()
	{
		identifier = base.GetComponent<Identifier>();
		if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

        // Saved once at init; OnUpdate compares the current position against it, so any move ends
        // the hide.
        position = base.transform.position;
	}

	protected override void SetArguments()
	{
		// Argument 0 is expected to be the caster Identifier, which BuffManager.Add passes in
		// through AddArgument.
		identifierCaster = (Identifier)GetArgument(0);
		if (identifierCaster == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffItemHider_GetExplanation);
    }

	protected override void OnFire()
	{
		if (identifier == null || gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		if (identifier.TheTeam != Identifier.Team.My) { gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, false); }

		SetActiveChilds(false);
	}

	void SetActiveChilds(bool active)
	{
		Transform transformObjects = transform.FindChild("Object");
		if (transformObjects == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		// Toggles each direct child of Object, not Object itself; a null child logs and stops the
		// loop, leaving the later children unchanged.
		for (int i = 0; i < transformObjects.childCount; i++)
		{
			Transform child = transformObjects.GetChild(i);
			if (child == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

			child.gameObject.SetActive(active);
		}
	}

	protected override void OnUpdate()
	{
		if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        if (position != transform.position) { ClearLive(); return; }

        if(identifier.TheState != Identifier.State.Field) { ClearLive(); return; }

        if(identifierCaster == null) { ClearLive(); return; }

        Item item = identifierCaster.GetComponent<Item>();
        // Life follows the caster's Item, so the hide lasts as long as that item does; if there is
        // no Item component, live is left unchanged.
        if(item != null) { live = item.GetLive(); }
	}

	public override void ActionTurn()
	{

	}

	public override void Clear()
	{
		if (gameObject.activeInHierarchy == false) { return; }
		if (identifier == null || gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		if (identifier.TheTeam != Identifier.Team.My) { gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, true); }

		SetActiveChilds(true);
	}

	public override bool IsCanAttacked(SelectType selectType)
	{
		if (selectType == SelectType.Confirm) { return false; }

		return true;
	}

	public override bool IsHideUI()
	{
		if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return false; }

		if (identifier.TheTeam == Identifier.Team.My) { return false; }

		return true;
	}

    public void SetLive(int theLive)
    {
        live = theLive;
    }

    public override bool IsCanSelectTarget()
    {
        return false;
    }
}
