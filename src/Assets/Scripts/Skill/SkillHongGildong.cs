/*
 * Spawns token units for the caster and reveals them together with it: tokens passed in through
 * CreateToken are created inactive, and once the last one arrives, or ten seconds pass, they are
 * all shown along with the caster. OnFire starts the wait, OnUpdate drives the SubState machine,
 * and OnActionSetToken does the whole reveal in one step. If a token is placed on the caster's own
 * cell, the caster is first moved to a spare map index and that cell is kept in swapMapIndex. The
 * reveal then looks for a free cell around it. The tokens list and swapMapIndex are shared between
 * CreateToken and the reveal, and both are reset after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillHongGildong : Skill
{
	private enum SubState
	{
		None = 0,
		ProcessWait = 1,
		ActionSetToken = 2,
	}

	/// <summary>
	/// Set by CreateToken from its last-token flag. OnProcessWait uses it once to end the wait
	/// early.
	/// </summary>
	private bool lastToken;
	/// <summary>
	/// Time.time captured in OnFire. The wait times out 10 seconds after it.
	/// </summary>
	private float lapse;
	/// <summary>
	/// The cell the caster held before a token was created on it, or -1 when no swap happened.
	/// FindEmptyMapIndex searches around this cell instead of the caster's current one.
	/// </summary>
	private int swapMapIndex = -1;
	private SkillHongGildong.SubState subState;
	/// <summary>
	/// Tokens created since OnFire, kept inactive until SetTokenInfos shows them. Cleared at the
	/// end of OnActionSetToken.
	/// </summary>
	private List<Identifier> tokens = new System.Collections.Generic.List<Identifier>();
	private Ability ability;
	private AnimatorUnit animatorUnit;
	private UnitManager unitManager;
	private PlayLogger playLogger;
	private EffectManager effectManager;
	private MapManager mapManager;
	private GameWnd gameWnd;
	private OpponentUnitRangeShower opponentUnitRangeShower;

	public SkillHongGildong() : base()
	{
	}

	protected override void SetType()
	{
		this.type = Skill.Type.HongGildong;
	}

	/// <summary>
	/// Resolves the caster's components and the scene managers in order. At the first one missing
	/// it logs a distinct code (1 to 9) and stops, so the later fields stay null; the other methods
	/// check for null before using them.
	/// </summary>
	protected override void OnInit()
	{
		this.ability = base.GetComponent<Ability>();
		if (this.ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (this.unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		this.playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (this.playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (this.effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		this.mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (this.mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
		if (this.gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
		this.animatorUnit = base.GetComponent<AnimatorUnit>();
		if (this.animatorUnit == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}
		this.opponentUnitRangeShower = MonoSingleton<UtilManager>.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");
		if (this.opponentUnitRangeShower == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillHongGildong_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	/// <summary>
	/// Returns without entering ProcessWait if the target unit, the game window or the range shower
	/// is missing, so OnUpdate then does nothing.
	/// </summary>
	protected override void OnFire()
	{
		if (this.identifier == null || this.gameWnd == null || this.opponentUnitRangeShower == null)
		{
			return;
		}
		// For a caster that is not on the local team, the opponent range display is stopped.
		if (this.identifier.TheTeam != Identifier.Team.My)
		{
			this.opponentUnitRangeShower.Stop();
		}
		this.lapse = UnityEngine.Time.time;
		this.subState = SkillHongGildong.SubState.ProcessWait;
	}

	/// <summary>
	/// Called once per token. theLastToken marks the final call, which lets OnProcessWait move on
	/// without waiting for the timeout.
	/// </summary>
	public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
	{
		if (this.unitManager == null || this.identifier == null || this.playLogger == null || this.ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		this.lastToken = theLastToken;
		// Must run before CreateUnit: if the token's cell is the caster's own, the caster is moved
		// off it first so the new unit can take that index.
		this.ComputeHongGildongMapIndex(mapIndex);
		Identifier identifier = this.unitManager.CreateUnit(theType, theAccount, mapIndex, theId);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		identifier.transform.eulerAngles = this.identifier.transform.eulerAngles;
		this.playLogger.LogTokenSummon(identifier);
		// Kept hidden until the reveal in SetTokenInfos.
		identifier.gameObject.SetActive(false);
		this.tokens.Add(identifier);
		Ability component = identifier.GetComponent<Ability>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		// When the caster's Acting is empty, the token's Acting is cleared too.
		if (this.ability.Acting.IsEmpty())
		{
			component.Acting.Clear();
		}
	}

	/// <summary>
	/// Acts only when mapIndex equals the caster's current cell. It then stores that cell in
	/// swapMapIndex and moves the caster to the unit manager's next inactive map index.
	/// </summary>
	private void ComputeHongGildongMapIndex(int mapIndex)
	{
		if (this.unitManager == null || this.identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		if (mapIndex != this.identifier.MapIndex)
		{
			return;
		}
		this.swapMapIndex = mapIndex;
		this.ChangeMapIndex(this.unitManager.GetNextInactiveMapIndexer());
	}

	/// <summary>
	/// Moves the caster's map entry from its current index to mapIndex, then updates its departure
	/// index. The transform is not moved here; ChangePosition does that.
	/// </summary>
	private void ChangeMapIndex(int mapIndex)
	{
		if (this.unitManager == null || this.unitManager.MapIndex == null || this.identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.unitManager.MapIndex.Change(this.identifier.MapIndex, mapIndex);
		this.identifier.UpdateDepartureMapIndex();
	}

	protected override void OnUpdate()
	{
		if (this.subState == SkillHongGildong.SubState.ProcessWait)
		{
			this.OnProcessWait();
		}
		else if (this.subState == SkillHongGildong.SubState.ActionSetToken)
		{
			this.OnActionSetToken();
		}
	}

	/// <summary>
	/// Moves on to ActionSetToken either 10 seconds after OnFire or as soon as the last token has
	/// been created, whichever comes first. The flag is reset so it is used only once.
	/// </summary>
	private void OnProcessWait()
	{
		if (UnityEngine.Time.time - this.lapse > 10f)
		{
			this.subState = SkillHongGildong.SubState.ActionSetToken;
			return;
		}
		if (!this.lastToken)
		{
			return;
		}
		this.lastToken = false;
		this.subState = SkillHongGildong.SubState.ActionSetToken;
	}

	/// <summary>
	/// Performs the whole reveal in one update. The buff receives the token list before the list is
	/// cleared at the end. The caster is moved to a free cell only if FindEmptyMapIndex finds one;
	/// otherwise it keeps its current index, which may be the spare index from the swap.
	/// </summary>
	private void OnActionSetToken()
	{
		if (this.gameWnd == null || this.identifier == null)
		{
			return;
		}
		this.SetBuffTokens();
		int num = this.FindEmptyMapIndex();
		if (num != -1)
		{
			this.ChangeMapIndex(num);
		}
		this.ChangePosition();
		// The effect goes on whatever unit the map manager finds at the caster's index after the
		// move above.
		this.CreateEffect(this.identifier.MapIndex);
		this.SetTokenInfos();
		this.tokens.Clear();
		// Resets the shared state so a later firing starts with no tokens and no swap.
		this.swapMapIndex = -1;
		// Opponent casters get a "?" sign on their field label.
		if (this.identifier.TheTeam != Identifier.Team.My)
		{
			this.gameWnd.TheFieldUnitWnd.SetLabelSign(this.identifier.Id, "?");
		}
		// Only this step ends the skill, and ProcessWait always reaches it, either by timeout or
		// by the last token.
		this.state = Skill.State.End;
	}

	private void SetBuffTokens()
	{
		if (this.buffManager == null || this.identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		BuffHongGildong buffHongGildong = this.buffManager.Add<BuffHongGildong>(this.identifier, base.gameObject, true);
		if (buffHongGildong == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		buffHongGildong.SetTokens(this.tokens);
	}

	/// <summary>
	/// Walks the skill explosion offsets in list order around swapMapIndex, or around the caster's
	/// own cell when no swap happened. It returns the first cell that lies on the map and is empty,
	/// or -1. Example: with swapMapIndex 12, offsets that fall off the board are skipped and the
	/// first remaining empty cell around 12 is returned.
	/// </summary>
	private int FindEmptyMapIndex()
	{
		if (this.ability == null || this.unitManager == null)
		{
			return -1;
		}
		IList<Coordinate> skillExplosionCoordinates = this.ability.GetSkillExplosionCoordinates();
		if (skillExplosionCoordinates == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return -1;
		}
		int num = this.swapMapIndex;
		if (num == -1)
		{
			num = this.identifier.MapIndex;
		}
		Coordinate coordinate = new Coordinate();
		coordinate.SetCoordinate(num);
		for (int i = 0; i < skillExplosionCoordinates.Count; i++)
		{
			Coordinate item = skillExplosionCoordinates[i];
			if (!MapManager.IsOutMap(item.PlusX(coordinate.X), item.PlusY(coordinate.Y)))
			{
				int num2 = item.PlusMapIndex(coordinate);
				if (this.unitManager.MapIndex.IsEmpty(num2))
				{
					return num2;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Snaps the caster's transform to the world position of its map index and moves its field
	/// label there, switching the label off and back on around the move.
	/// </summary>
	private void ChangePosition()
	{
		if (this.gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.identifier.transform.position = MapManager.GetPosition(this.identifier.MapIndex);
		this.gameWnd.TheFieldUnitWnd.SetActive(this.identifier.Id, false);
		this.gameWnd.TheFieldUnitWnd.SetPosition(this.identifier.Id, this.identifier.transform.position);
		this.gameWnd.TheFieldUnitWnd.SetActive(this.identifier.Id, true);
	}

	private void CreateEffect(int mapIndex)
	{
		if (this.mapManager == null || this.effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		Identifier identifier = this.mapManager.FindIdentifier(mapIndex);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		this.effectManager.Create(Effect.Type.HongGildongSkill, identifier.transform, null, true, true);
	}

	/// <summary>
	/// For each token, in order: an effect on its cell, activation, a field label, a synced
	/// animation, and a dummy buff whose identifier argument is the caster and whose object is the
	/// token.
	/// </summary>
	private void SetTokenInfos()
	{
		if (this.buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		foreach (Identifier current in this.tokens)
		{
			this.CreateEffect(current.MapIndex);
			current.gameObject.SetActive(true);
			this.CreateUI(current);
			this.SetAnimation(current);
			this.buffManager.Add<BuffHongGildongDummy>(this.identifier, current.gameObject, true);
		}
	}

	/// <summary>
	/// Builds the token's field label from its Ability. As with the caster, tokens of opponent
	/// casters show "?".
	/// </summary>
	private void CreateUI(Identifier identifierToken)
	{
		if (this.unitManager == null || this.gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		Ability ability = this.unitManager.FindAbility(identifierToken.Id);
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		this.gameWnd.TheFieldUnitWnd.CreateLabel(identifierToken.Id, ability);
		this.gameWnd.TheFieldUnitWnd.SetAttackSprite(identifierToken.Id, ability.AttackRange);
		this.gameWnd.TheFieldUnitWnd.SetLabel(identifierToken.Id, ability.CurrentAttack, ability.CurrentHealth);
		this.gameWnd.TheFieldUnitWnd.SetPosition(identifierToken.Id, identifierToken.transform.position);
		if (this.identifier.TheTeam == Identifier.Team.My)
		{
			return;
		}
		this.gameWnd.TheFieldUnitWnd.SetLabelSign(identifierToken.Id, "?");
	}

	/// <summary>
	/// Starts the token's Skill animation state at the caster's current normalized time, so both
	/// animations play in step.
	/// </summary>
	private void SetAnimation(Identifier theIdentifier)
	{
		if (theIdentifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		Animator componentInChildren = theIdentifier.GetComponentInChildren<Animator>();
		if (componentInChildren == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		componentInChildren.Play(AnimatorUnit.State.Skill.ToString(), 0, this.animatorUnit.GetCurrentNormalizedTime());
	}
}
