/*
 * Plays an attack confirmed by the server. Do releases the network wait and reads the result, the
 * attacker id and the target id. It turns both units to face each other and runs the attacker's
 * Attack action. It then clears the attacker's attack acting, and its move acting if it moved,
 * before refreshing the AI board.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReceiveActionAttack : ReceiveAction
{
	public enum SubType
	{
		Succeed,
		Error,
	}

	private UnitManager unitManager = null;
	private AIEntityManager aiEntityManager = null;
	private NetworkDelayManager networkDelayManager = null;

	public override void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
		if (aiEntityManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		networkDelayManager = MonoSingleton<UtilManager>.Instance.FindComponent<NetworkDelayManager>("NetworkDelayManager");
		if (networkDelayManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (unitManager == null || aiEntityManager == null || networkDelayManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Called before the result is read, so an Error reply also ends the wait.
		networkDelayManager.Complete();

		int type = respond.PopInt();
		if (type == (int)SubType.Error)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		int id1 = respond.PopInt();
		int id2 = respond.PopInt();

		Identifier identifier1 = unitManager.Id.Find(id1);
		if (identifier1 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		ActionManager actionManager1 = identifier1.GetComponent<ActionManager>();
		if (actionManager1 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		Identifier identifier2 = unitManager.Id.Find(id2);
		if (identifier2 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		SetActionRotate(actionManager1, identifier2.transform.position);
		// The target may lack an ActionManager, in which case SetActionRotate skips the turn.
		SetActionRotate(identifier2.GetComponent<ActionManager>(), identifier1.transform.position);

		// The arguments are queued target first, then a damage of 0, before DoAction runs.
		actionManager1.AddArgument(identifier2);
		int damage = 0;
		actionManager1.AddArgument(damage);
		actionManager1.DoAction(ActionType.Attack);

		// The attack is already playing when this check runs. A missing Ability only skips the
		// acting updates and the AI refresh.
		Ability ability = identifier1.GetComponent<Ability>();
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		ability.Acting.Remove(AbilityActing.ActingType.Attack);
		// Move is cleared only when Moved() reports that the unit has moved.
		if (identifier1.Moved())
		{
			ability.Acting.Remove(AbilityActing.ActingType.Move);
		}

		// AI대전 Board 갱신
		aiEntityManager.Change(AIEntityManager.State.Receive);
	}

	/// <summary>
	/// Queues the position and runs Rotate; a null ActionManager is ignored.
	/// </summary>
	protected void SetActionRotate(ActionManager actionManager, Vector3 thePosition)
	{
		if(actionManager == null)
		{
			return;
		}

		actionManager.AddArgument(thePosition);
		actionManager.DoAction(ActionType.Rotate);
	}
}
