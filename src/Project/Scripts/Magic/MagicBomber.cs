/*
 * Sends a bomber across the field that damages every eligible enemy unit at the moment it is
 * fired, then flies from a fixed start point to a fixed end point before finishing. OnInit gathers
 * the window, weapon, buff and log managers and sets both points. OnFire places and aims the
 * object, hides the field unit labels and calls WeaponFires, which collects targets through
 * FindTargets, sorts them and fires one immediate skill shot per target. OnUpdate only moves the
 * object and calls End on arrival, and OnEnd shows the labels again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MagicBomber : Magic
{
	#region private - 상수
	/// <summary>
	/// Used both as the travel speed in units per second and as the end point's x coordinate; the
	/// trip from x = -10 to x = 16 is 26 units, about 1.6 s.
	/// </summary>
	private const float Speed = 16.0f;
	#endregion

	#region private - 변수

	private GameWnd gameWnd;
	private WeaponManager weaponManager;
	private BuffManager buffManager;
	private PlayLogger playLogger;
	private Vector3 startPosition = Vector3.zero;
	private Vector3 endPosition = Vector3.zero;
	/// <summary>
	/// Reused on each firing and cleared before each search.
	/// </summary>
	private List<PainSharingTargetInfo> targetInfos = new List<PainSharingTargetInfo>();
	#endregion

	#region protected - 메소드 - 기본

	protected override void SetType()
	{
		type = Type.Bomber;
	}

	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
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
		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>();
		if (buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		selectType = SelectType.Area;
		startPosition = new Vector3(-10.0f, 3.0f, 1.0f);
		endPosition = new Vector3(Speed, 3.0f, 1.0f);
	}

	protected override void SetArguments()
	{

	}

	protected override void OnFire()
	{
		// Without the window the labels could not be hidden or shown again, so the spell ends
		// before moving.
		if (gameWnd == null)
		{
			End();
			return;
		}
		transform.position = startPosition;
		transform.LookAt(endPosition);
		gameWnd.TheFieldUnitWnd.Hide();
		MonoSingleton<UtilManager>.Instance.SetActiveObject(transform, true);
		WeaponFires();
	}

	void WeaponFires()
	{
		if (unitManager == null || weaponManager == null || identifier == null || playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		targetInfos.Clear();
		FindTargets(targetInfos);
		// With no targets nothing is fired, but the flight still runs.
		if (targetInfos.Count == 0)
		{
			return;
		}

		// Targets are hit in the order PainSharingTargetInfo.Sort gives, not in enumeration order.
		targetInfos.Sort(PainSharingTargetInfo.Sort);

		foreach (var targetInfo in targetInfos)
		{
			// Looked up again by id, so a unit that can no longer be found is skipped.
			Identifier target = unitManager.Id.Find(targetInfo.Id);
			if (target == null)
			{
				continue;
			}
			// int.MaxValue is passed as the fourth argument and the shot resolves immediately; the
			// damage in the returned value is logged per target.
			WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, target, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
			playLogger.LogAttack(identifier, returnValue.damage);
		}
	}

	/// <summary>
	/// Selects field units on any team other than the caster's, excluding leaders and units with an
	/// IceQueen buff; unlike the attack-up spell, it does not filter by kind. Each match is stored
	/// with its id and map index.
	/// </summary>
	void FindTargets(List<PainSharingTargetInfo> infos)
	{
		if (unitManager == null || identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		var identifiers = unitManager.Id.GetIdentifiers();
		while (identifiers.MoveNext())
		{
			Identifier searched = identifiers.Current.Value;
			if (searched == null)
			{
				continue;
			}
			if (searched.TheState != Identifier.State.Field)
			{
				continue;
			}
			if (searched.TheTeam == identifier.TheTeam)
			{
				continue;
			}
			if (searched.IsLeader())
			{
				continue;
			}
			if (buffManager.IsHaveType(searched, Buff.Type.IceQueen))
			{
				continue;
			}

			infos.Add(new PainSharingTargetInfo(searched.Id, searched.MapIndex));
		}

	}

	protected override void OnUpdate()
	{
		// MoveTowards does not overshoot, so the position lands on endPosition and the check below
		// can be reached; each frame moves deltaTime × 16 units.
		transform.position = Vector3.MoveTowards(transform.position, endPosition, Time.deltaTime * Speed);
		if (MonoSingleton<UtilManager>.Instance.IsEqual(transform.position, endPosition) == true)
		{
			End();
		}
	}

	protected override void OnEnd()
	{
		gameWnd.TheFieldUnitWnd.Show();
	}

	#endregion
}
