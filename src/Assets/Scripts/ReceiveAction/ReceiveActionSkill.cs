/*
 * Plays a unit's skill when the server confirms it. Do calls networkDelayManager.Complete, reads
 * the caster id and a target map index, and looks the target up among units, then through the map
 * manager. It turns the caster to face the target, and for a SelectType 0 skill also turns the
 * target to face the caster. It then picks a camera zoom from the caster's map index and starts
 * the Skill action. Finally it updates the caster's remaining actions and switches the AI entity
 * manager to its Receive state.
 */
using UnityEngine;

public class ReceiveActionSkill : ReceiveAction
{
	public enum SubType
	{
		Succeed = 0,
		Error = 1
	}

	private GameWnd gameWnd;
	private UnitManager unitManager;
	private MapManager mapManager;
	protected AnimatorMainCamera animatorMainCamera;
	private AIEntityManager aiEntityManager;
	private EffectManager effectManager;
	private NetworkDelayManager networkDelayManager;

	/// <summary>
	/// Each lookup returns early on failure, leaving the later fields null for Do's check to catch.
	/// </summary>
	public override void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		animatorMainCamera = Camera.main.GetComponent<AnimatorMainCamera>();
		if (animatorMainCamera == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
		if (aiEntityManager == null)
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
		networkDelayManager = MonoSingleton<UtilManager>.Instance.FindComponent<NetworkDelayManager>("NetworkDelayManager");
		if (networkDelayManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
		}
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
		}
		else
		{
			gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
			if (gameWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
			}
		}
	}

	public override void Do(SP2Packet respond)
	{
		// The camera and game window are not required here; SetCameraAction skips a null camera.
		if (unitManager == null || mapManager == null || aiEntityManager == null || effectManager == null || networkDelayManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// Called before the code is read, so error replies also complete the pending delay.
		networkDelayManager.Complete();
		int num = respond.PopInt();
		if (num == 1)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		int index = respond.PopInt();
		// The target's map index goes through FakeMapIndex before any lookup, so both lookups
		// below use the converted value.
		int num2 = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
		Identifier identifier = unitManager.Id.Find(index);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		ActionManager component = identifier.GetComponent<ActionManager>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		Identifier identifier2 = unitManager.MapIndex.Find(num2);
		// A target that is not a unit is looked up through the map manager instead.
		if (identifier2 == null)
		{
			identifier2 = mapManager.FindIdentifier(num2);
		}
		if (identifier2 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		effectManager.Create(Effect.Type.UIGameSkill, effectManager.transform, null, true, true);
		SetActionRotate(component, identifier2.transform.position);
		if (IsSelectTarget(identifier))
		{
			// The target may have no ActionManager, in which case SetActionRotate does nothing.
			SetActionRotate(identifier2.GetComponent<ActionManager>(), identifier.transform.position);
		}
		SetCameraAction(identifier);
		// The target must be queued as an argument before DoAction starts the skill.
		component.AddArgument(identifier2);
		component.DoAction(ActionType.Skill);
		Ability component2 = identifier.GetComponent<Ability>();
		if (component2 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		// After the skill the caster loses its Skill option, its Attack option moves to high
		// priority, and a caster that has already moved also loses Move.
		component2.Acting.Remove(AbilityActing.ActingType.Skill);
		component2.Acting.ChangePriorityType(AbilityActing.ActingType.Attack, AbilityActing.PriorityType.High);
		if (identifier.Moved())
		{
			component2.Acting.Remove(AbilityActing.ActingType.Move);
		}
		// Not reached when the caster has no Ability, because the method returns above.
		aiEntityManager.Change(AIEntityManager.State.Receive);
	}

	private void SetActionRotate(ActionManager actionManager, Vector3 thePosition)
	{
		if (!(actionManager == null))
		{
			actionManager.AddArgument(thePosition);
			actionManager.DoAction(ActionType.Rotate);
		}
	}

	/// <summary>
	/// True only when the caster's Skill has SelectType 0; a null unit or missing Skill is logged
	/// and counts as false.
	/// </summary>
	private bool IsSelectTarget(Identifier identifier)
	{
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return false;
		}
		Skill component = identifier.GetComponent<Skill>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return false;
		}
		if (component.SelectType != 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks run in order and the first match wins, e.g. index 31 or 24 gives ZoomIn01, 1 gives
	/// ZoomIn02, 29 or 35 gives ZoomIn03, 4 gives ZoomIn04, and 7 falls through to ZoomIn.
	/// </summary>
	private void SetCameraAction(Identifier identifier)
	{
		if (!(animatorMainCamera == null) && !(identifier == null))
		{
			if ((30 <= identifier.MapIndex && identifier.MapIndex <= 32) || identifier.MapIndex == 24)
			{
				animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.ZoomIn01);
				return;
			}
			if ((identifier.MapIndex <= 2) || identifier.MapIndex == 6 || identifier.MapIndex == 12)
			{
				animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.ZoomIn02);
				return;
			}
			if ((33 <= identifier.MapIndex) || identifier.MapIndex == 23 || identifier.MapIndex == 29)
			{
				animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.ZoomIn03);
				return;
			}
			if ((3 <= identifier.MapIndex && identifier.MapIndex <= 5) || identifier.MapIndex == 11)
			{
				animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.ZoomIn04);
				return;
			}
			animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.ZoomIn);
		}
	}
}
