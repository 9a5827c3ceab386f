/*
 * Applies a Chef buff result from the server. Do reads the source id, target id, attack and
 * health, and looks up both units. It reuses a suspended Chef buff on the target or adds a new
 * one, writes the attack and health into it, and calls Fire only when a suspended buff was reused.
 * Init must resolve both managers first.
 */
using UnityEngine;

public class ReceiveActionChef : ReceiveAction 
{
	private UnitManager unitManager;				//< 유닛 매니저
	private BuffManager buffManager;				//< 버프 매니저

	//-----------------------------------------------------------------------
	// Member Method	
	//-----------------------------------------------------------------------
	
	public override void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if(buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if(unitManager == null || 
		   buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Packet order: source unit id, target unit id, attack, then health.
		int id = respond.PopInt();
		int targetId = respond.PopInt();
		int attack = respond.PopInt();
		int health = respond.PopInt();

		Identifier identifier = unitManager.Id.Find(id);
		if(identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		Identifier identifierTarget = unitManager.Id.Find(targetId);
		if(identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		bool fire = false;
		BuffChef buffChef = GetBuffChef(ref fire, identifier, identifierTarget);
		if(buffChef == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		// The values are written before Fire, so a reused buff fires with the new numbers.
		buffChef.SetAttackAndLive(attack, health);

		if(fire)
		{
			buffChef.Fire();
		}
	}

	/// <summary>
	/// Sets fire through ref. It is false when a new buff is added, with false passed to Add, and
	/// true when a suspended Chef buff already sits on the target. A null result makes Do log and
	/// stop.
	/// </summary>
	private BuffChef GetBuffChef(ref bool fire, Identifier identifier, Identifier identifierTarget)
	{
		BuffChef buffChef = buffManager.FindSuspend
		(
			identifierTarget.Id, 
			Buff.Type.Chef
		) as BuffChef;

		if(buffChef == null)
		{
			buffChef = buffManager.Add<BuffChef>(identifier, identifierTarget.gameObject, false);
			fire = false;
		}
		else
		{
			fire = true;
		}

		return buffChef;
	}
}
