/*
 * Makes the caster hop over a line of opposing units that starts at the chosen target and lands on
 * the first empty cell after them. OnFire sorts the explosion-area cells around the target into
 * four straight lines and orders the directions by where the target lies relative to the caster.
 * It then picks the line with the most hops that still ends on an empty cell and builds the hop
 * path. OnUpdate plays one HopperMover hop per path entry and, after the last one, moves the
 * caster's map entry to the final cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillHopper : Skill
{
	public enum Direction
	{
		Right,
		Up,
		Down,
		Left
	}

	/// <summary>
	/// Position in targetMapIndexes of the hop currently being played.
	/// </summary>
	private int index;
	/// <summary>
	/// The hop path: the target's cell, the cells of the following opposing units, and the landing
	/// cell.
	/// </summary>
	private List<int> targetMapIndexes = new System.Collections.Generic.List<int>();
	private Identifier identifierTarget;
	private Ability ability;
	private UnitManager unitManager;
	private HopperMover hopperMover = new HopperMover();

	public SkillHopper() : base()
	{
	}

	protected override void SetType()
	{
		this.type = Skill.Type.Hopper;
	}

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
		this.hopperMover.Init(base.transform);
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillHopper_GetNameTexType;
	}

	protected override void SetArguments()
	{
		this.identifierTarget = (Identifier)this.GetArgument(1);
		if (this.identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		List<int> list = new System.Collections.Generic.List<int>();
		List<int> list2 = new System.Collections.Generic.List<int>();
		List<int> list3 = new System.Collections.Generic.List<int>();
		List<int> list4 = new System.Collections.Generic.List<int>();
		// Each list starts with the target's own cell, so the target is always the first hop.
		this.ClassifyDirection(list, list2, list3, list4);
		List<int> list5 = this.ComputeDoDirection(list, list2, list3, list4);
		if (list5 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.AddTargets(list5);
		// An empty path means there is nothing to jump over, so the skill ends at once.
		if (this.targetMapIndexes.Count == 0)
		{
			this.state = Skill.State.End;
			return;
		}
		this.index = 0;
		this.DoMoving();
	}

	/// <summary>
	/// Assigns each on-map explosion cell that shares a row or column with the target to one line;
	/// cells on neither axis are ignored. "Down" takes cells with a smaller Y than the target, and
	/// "Up" those with a larger Y. Cells are added in the order of the explosion offsets, which is
	/// the order ComputeTargetCount and AddTargets walk them in.
	/// </summary>
	private void ClassifyDirection(List<int> mapIndexesRight, List<int> mapIndexesDown, List<int> mapIndexesUp, List<int> mapIndexesLeft)
	{
		if (this.ability == null || this.identifierTarget == null)
		{
			return;
		}
		IList<Coordinate> skillExplosionCoordinates = this.ability.GetSkillExplosionCoordinates();
		if (skillExplosionCoordinates == null)
		{
			return;
		}
		mapIndexesRight.Add(this.identifierTarget.MapIndex);
		mapIndexesUp.Add(this.identifierTarget.MapIndex);
		mapIndexesDown.Add(this.identifierTarget.MapIndex);
		mapIndexesLeft.Add(this.identifierTarget.MapIndex);
		Coordinate coordinate = new Coordinate();
		Coordinate coordinate2 = new Coordinate(this.identifierTarget.MapIndex);
		for (int i = 0; i < skillExplosionCoordinates.Count; i++)
		{
			Coordinate item = skillExplosionCoordinates[i];
			if (!MapManager.IsOutMap(item.PlusX(coordinate2.X), item.PlusY(coordinate2.Y)))
			{
				int num = item.PlusMapIndex(coordinate2);
				coordinate.SetCoordinate(num);
				if (coordinate2.X < coordinate.X && coordinate2.Y == coordinate.Y)
				{
					mapIndexesRight.Add(num);
				}
				else if (coordinate2.X == coordinate.X && coordinate2.Y > coordinate.Y)
				{
					mapIndexesDown.Add(num);
				}
				else if (coordinate2.X == coordinate.X && coordinate2.Y < coordinate.Y)
				{
					mapIndexesUp.Add(num);
				}
				else if (coordinate2.X > coordinate.X && coordinate2.Y == coordinate.Y)
				{
					mapIndexesLeft.Add(num);
				}
			}
		}
	}

	/// <summary>
	/// Tries the four lines in the priority order from ComputeDirection and keeps a line only if
	/// its ComputeTargetCount is strictly higher than every earlier one, so ties go to the earlier
	/// direction. Returns null if no line qualifies.
	/// </summary>
	private List<int> ComputeDoDirection(List<int> mapIndexesRight, List<int> mapIndexesDown, List<int> mapIndexesUp, List<int> mapIndexesLeft)
	{
		int num = 0;
		System.Collections.Generic.List<int> result = null;
		List<SkillHopper.Direction> list = new System.Collections.Generic.List<SkillHopper.Direction>();
		this.ComputeDirection(ref list);
		foreach (SkillHopper.Direction current in list)
		{
			System.Collections.Generic.List<int> list2 = null;
			if (current == SkillHopper.Direction.Right)
			{
				list2 = mapIndexesRight;
			}
			else if (current == SkillHopper.Direction.Down)
			{
				list2 = mapIndexesDown;
			}
			else if (current == SkillHopper.Direction.Up)
			{
				list2 = mapIndexesUp;
			}
			else if (current == SkillHopper.Direction.Left)
			{
				list2 = mapIndexesLeft;
			}
			if (list2 == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return null;
			}
			if (this.ComputeTargetCount(ref num, list2))
			{
				result = list2;
			}
		}
		return result;
	}

	/// <summary>
	/// Orders the directions from the caster-to-target offset. X&gt;0 is tested first, so a target
	/// that is to the right and diagonal gets Right first. Example: caster at (2,3) and target at
	/// (2,1) give offset (0,-2), so the order is Down, Left, Right, Up. A zero offset adds nothing.
	/// </summary>
	private void ComputeDirection(ref List<SkillHopper.Direction> directions)
	{
		Coordinate coordinate = new Coordinate(this.identifier.MapIndex);
		Coordinate coordinate2 = new Coordinate(this.identifierTarget.MapIndex);
		Coordinate coordinate3 = new Coordinate(coordinate2.X - coordinate.X, coordinate2.Y - coordinate.Y);
		if (coordinate3.X > 0)
		{
			directions.Add(SkillHopper.Direction.Right);
			directions.Add(SkillHopper.Direction.Down);
			directions.Add(SkillHopper.Direction.Up);
			directions.Add(SkillHopper.Direction.Left);
		}
		else if (coordinate3.Y < 0)
		{
			directions.Add(SkillHopper.Direction.Down);
			directions.Add(SkillHopper.Direction.Left);
			directions.Add(SkillHopper.Direction.Right);
			directions.Add(SkillHopper.Direction.Up);
		}
		else if (coordinate3.Y > 0)
		{
			directions.Add(SkillHopper.Direction.Up);
			directions.Add(SkillHopper.Direction.Right);
			directions.Add(SkillHopper.Direction.Left);
			directions.Add(SkillHopper.Direction.Down);
		}
		else if (coordinate3.X < 0)
		{
			directions.Add(SkillHopper.Direction.Left);
			directions.Add(SkillHopper.Direction.Up);
			directions.Add(SkillHopper.Direction.Down);
			directions.Add(SkillHopper.Direction.Right);
		}
	}

	/// <summary>
	/// Counts occupied cells from the start of the line up to the first empty one. The line is
	/// rejected if a same-team unit comes before that empty cell, if every cell is occupied (no
	/// landing spot), or if the count does not beat the best so far. Example: [enemy target, enemy,
	/// empty] counts 2 of 3, so with count 0 it sets count to 2 and returns true.
	/// </summary>
	private bool ComputeTargetCount(ref int count, List<int> mapIndexes)
	{
		if (this.unitManager == null || this.identifier == null)
		{
			return false;
		}
		int num = 0;
		foreach (int current in mapIndexes)
		{
			Identifier identifier = this.unitManager.MapIndex.Find(current);
			if (identifier == null)
			{
				break;
			}
			if (identifier.TheTeam == this.identifier.TheTeam)
			{
				return false;
			}
			num++;
		}
		if (num >= mapIndexes.Count)
		{
			return false;
		}
		if (count >= num)
		{
			return false;
		}
		count = num;
		return true;
	}

	/// <summary>
	/// Copies the chosen line into the path: opposing field units in order, then the first empty
	/// cell, which ends the path. A same-team unit or one not on the field ends the path without
	/// adding its cell.
	/// </summary>
	private void AddTargets(List<int> mapIndexes)
	{
		if (this.unitManager == null || this.identifier == null)
		{
			return;
		}
		this.targetMapIndexes.Clear();
		foreach (int current in mapIndexes)
		{
			Identifier identifier = this.unitManager.MapIndex.Find(current);
			if (identifier == null)
			{
				this.targetMapIndexes.Add(current);
				break;
			}
			if (identifier.TheTeam == this.identifier.TheTeam)
			{
				break;
			}
			if (identifier.TheState != Identifier.State.Field)
			{
				break;
			}
			this.targetMapIndexes.Add(current);
		}
	}

	/// <summary>
	/// Starts the hop at index. The first hop uses JumpStart, the last JumpEnd and the rest
	/// Jumping, so a one-entry path gets JumpStart. Returns false once index is past the end of the
	/// path.
	/// </summary>
	private bool DoMoving()
	{
		if (0 > this.index || this.targetMapIndexes.Count <= this.index)
		{
			return false;
		}
		HopperMover.AnimationType animationType = HopperMover.AnimationType.Jumping;
		if (this.index == 0)
		{
			animationType = HopperMover.AnimationType.JumpStart;
		}
		else if (this.index == this.targetMapIndexes.Count - 1)
		{
			animationType = HopperMover.AnimationType.JumpEnd;
		}
		this.hopperMover.Do(this.targetMapIndexes[this.index], animationType, this.index);
		return true;
	}

	protected override void OnUpdate()
	{
		if (this.unitManager == null)
		{
			return;
		}
		// While HopperMover.OnUpdate returns true the current hop is still running; once it
		// returns false, the next entry is started.
		if (this.hopperMover.OnUpdate())
		{
			return;
		}
		this.index++;
		if (this.DoMoving())
		{
			return;
		}
		if (this.targetMapIndexes.Count - 1 < 0)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			this.state = Skill.State.End;
			return;
		}
		// After the last hop, the caster's map entry moves from its cell to the path's final cell.
		// If that fails, the error is logged and the skill ends.
		if (!this.unitManager.MapIndex.Change(this.identifier.MapIndex, this.targetMapIndexes[this.targetMapIndexes.Count - 1]))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			this.state = Skill.State.End;
			return;
		}
		this.identifier.UpdateDepartureMapIndex();
		this.state = Skill.State.End;
	}
}
