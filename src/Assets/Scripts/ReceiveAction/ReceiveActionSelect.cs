/*
 * Plays the opponent leader's select animation when the server reports a selection. It finds the
 * leader unit by its map index, sets the Extra01 animator parameter and restarts the Select clip
 * on the unit's child effect. ReceiveActionSelectCancel undoes the same state.
 */
using UnityEngine;

public class ReceiveActionSelect : ReceiveAction
{
	private UnitManager unitManager;

	public override void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		int leaderMapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
		Identifier identifier = unitManager.MapIndex.Find(leaderMapIndex);
		// A missing leader returns without logging, unlike in the cancel handler.
		if (identifier == null)
		{
			return;
		}
		AnimatorUnit component = identifier.GetComponent<AnimatorUnit>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		// Returns if Extra01 is already playing or already requested, so a repeated select does
		// not restart the effect.
		if (component.IsAnimation(AnimatorUnit.State.Extra01))
		{
			return;
		}
		if (component.IsParameterBool(AnimatorUnit.Parameter.Extra01))
		{
			return;
		}
		component.SetAnimation(AnimatorUnit.Parameter.Extra01, true);
		// Passing true also finds an effect whose object is inactive; SetActive below then turns
		// it on.
		Effect componentInChildren = identifier.GetComponentInChildren<Effect>(true);
		if (componentInChildren == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		Animator component2 = componentInChildren.GetComponent<Animator>();
		if (component2 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		component2.gameObject.SetActive(value: true);
		// Plays on the default layer from normalized time 0, so the clip restarts even if it was
		// partway through.
		component2.Play("Select", -1, 0f);
	}
}
