/*
 * Holds one unit's stats and ranges, built from the entity that XmlEntityManager loads under the
 * unit's type name. Init loads it, resets the current values, rebuilds the coordinate lists, then
 * calls the subclass OnInit hook and StartActing, which leaves Summon as the only acting. Base
 * values always read the xml, while Current values are separate fields that gameplay changes and
 * InitCurrent restores. A null coordinate list means the unit lacks that range. Subclasses change
 * behaviour through the virtual hooks.
 */
using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// Ability
//  유닛(마법, 리더) 하나의 능력치.
//  값은 XmlEntity(x/e/x + 유닛 타입)에서 읽는다.
//  CardInfoManager 가 로비에서 프리팹에 붙여 카드 정보를 읽을 때도 Init 하므로
//  Init 은 전투 매니저들 없이 동작해야 한다.
//  좌표들은 유닛(목표) 위치에 더하는 상대 좌표다. (Coordinate.PlusMapIndex)
//***********************************************************
public abstract class Ability : Basic
{
	//***********************************************************
	// Enums
	//***********************************************************

	// 희귀도. (xml rarity)
	public enum Rarity
	{
		None,
		Common,
		Rare,
		Hero,
		Legend,
	}

	// 스킬 폭발 범위의 형태. (xml oneDirectionSkill)
	public enum OneDirectSkill
	{
		Normal,		// 좌표 그대로.
		Vertical,	// 세로 한 줄.
		Horizontal,	// 가로 한 줄.
		HalfCross,	// 반 십자.
		AreaEffect,	// 필드 전체.
	}

	// 감정 표현.
	public enum EmotionType
	{
		EmotionHi,
		EmotionSmile,
		EmotionAngry,
		EmotionCry,
	}

	//***********************************************************
	// Constants
	//***********************************************************

	// 반격은 첫 공격에만 한다. (반격의 반격은 없다.)
	private const int MaxFireBackCount = 1;

	//***********************************************************
	// Fields
	//***********************************************************

	protected AbilityActing acting = new AbilityActing();

	/// <summary>
	/// Replaced by the loaded entity in Init. If Init returns early, this default instance stays in
	/// place.
	/// </summary>
	private XmlEntity xml = new XmlEntity();

	/// <summary>
	/// Set from the xml in InitCurrent and changed freely afterwards. Only AddHealth and AddMove
	/// clamp; the property setters store any value.
	/// </summary>
	private int currentMana;
	private int currentAttack;
	private int maxHealth;
	private int currentHealth;
	private int currentMove;

	private List<Coordinate> attackCoordinates;
	private List<Coordinate> attackExplosionCoordinates;
	private List<Coordinate> skillCoordinates;
	private List<Coordinate> skillExplosionCoordinates;
	private List<Coordinate> magicCoordinates;
	private List<Coordinate> magicExplosionCoordinates;
	private List<Coordinate> entranceCoordinates;
	/// <summary>
	/// Reused list that is rebuilt only when currentMove differs from moveCoordinatesRange, the
	/// move value it was last built for. A value of -1 forces a rebuild on the next request.
	/// </summary>
	private List<Coordinate> moveCoordinates = new List<Coordinate>();
	private int moveCoordinatesRange = -1;

	//***********************************************************
	// Properties
	//***********************************************************

	public AbilityActing Acting
	{
		get { return acting; }
	}

	public int Mana
	{
		get { return xml.mana; }
	}

	public int CurrentMana
	{
		get { return currentMana; }
		set { currentMana = value; }
	}

	public int Attack
	{
		get { return xml.attack; }
	}

	public int CurrentAttack
	{
		get { return currentAttack; }
		set { currentAttack = value; }
	}

	public int Health
	{
		get { return xml.health; }
	}

	public int MaxHealth
	{
		get { return maxHealth; }
		set { maxHealth = value; }
	}

	public int CurrentHealth
	{
		get { return currentHealth; }
		set { currentHealth = value; }
	}

	public int Move
	{
		get { return xml.move; }
	}

	public int CurrentMove
	{
		get { return currentMove; }
		set { currentMove = value; }
	}

	public int AttackRange
	{
		get { return xml.attackRange; }
	}

	public int SkillRange
	{
		get { return xml.skillRange; }
	}

	public int SkillEnergy
	{
		get { return xml.skillEnergy; }
	}

	public Rarity TheRarity
	{
		// A plain cast of the xml integer, so a value outside the enum stays an unnamed Rarity.
		get { return (Rarity)xml.rarity; }
	}

	public OneDirectSkill OneDirectionSkill
	{
		get { return (OneDirectSkill)xml.oneDirectionSkill; }
	}

	public int Illustration
	{
		get { return xml.illustration; }
	}

	public string IllustrationSpriteName
	{
		get { return xml.illustrationSpriteName; }
	}

	public int SkillIcon
	{
		get { return xml.skillIcon; }
	}

	public int TheSkillIconType
	{
		get { return xml.skillIconType; }
	}

	public Identifier.Type TheTokenIdentifierType
	{
		get { return (Identifier.Type)xml.tokenIdentifierType; }
	}

	public AtlasManager.AtlasType SkillCartoonType
	{
		get { return (AtlasManager.AtlasType)xml.skillCartoonType; }
	}

	public int SkillCartoonCount
	{
		get { return xml.skillCartoonCount; }
	}

	public float SkillCartoonLength
	{
		get { return xml.skillCartoonLength; }
	}

	//***********************************************************
	// Virtual functions
	//***********************************************************

	protected virtual void OnInit()
	{
	}

	// 턴이 시작될 때의 행동.
	protected virtual void OnInitActing()
	{
		// Reached only through InitActing. Subclasses overriding it replace the default Move,
		// Attack and Skill set.
		acting.Clear();

		acting.Add(AbilityActing.ActingType.Move, AbilityActing.PriorityType.High);
		acting.Add(AbilityActing.ActingType.Attack, AbilityActing.PriorityType.High);
		acting.Add(AbilityActing.ActingType.Skill, AbilityActing.PriorityType.Low);
	}

	// 만들어질 때의 행동. (손에 있는 카드는 소환만 할 수 있다.)
	public virtual void StartActing()
	{
		// StartActing runs at the end of Init, so a freshly initialised unit offers only Summon
		// until InitActing is called.
		acting.Clear();

		acting.Add(AbilityActing.ActingType.Summon, AbilityActing.PriorityType.High);
	}

	public virtual string GetExplanation()
	{
		return string.Empty;
	}

	// 이동할 때 지나갈 수 있는 유닛인지.
	public virtual bool IsPassObject(Identifier.Team theTeam)
	{
		// By default no unit can be passed through, whatever its team.
		return false;
	}

	// 반격할 수 있는지. (fireBackCount : 몇 번째 반격인지)
	public virtual bool IsFireBack(int fireBackCount)
	{
		// With MaxFireBackCount 1, a fireBackCount of 0 returns true and 1 or more returns false.
		if (fireBackCount < MaxFireBackCount)
		{
			return true;
		}

		return false;
	}

	public virtual void ActionBeforeMove()
	{
	}

	public virtual void ActionAfterMove()
	{
	}

	//***********************************************************
	// Functions
	//***********************************************************

	public override void Init()
	{
		// Each failure logs and returns before xml is replaced, so the earlier values and
		// coordinate lists stay as they were.
		Identifier identifier = GetComponent<Identifier>();
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		XmlEntityManager xmlEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlEntityManager>("XmlEntityManager");
		if (xmlEntityManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// The entity is looked up by the enum name of the unit's Identifier type.
		XmlEntity theXml = xmlEntityManager.Load(identifier.TheType.ToString());
		if (theXml == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		xml = theXml;
		// Called before InitCoordinates reads the xml coordinate lists.
		xml.CoordToCoordinate();

		InitCurrent();
		InitCoordinates();
		// OnInit runs after stats and ranges are built, so overrides can read them. StartActing
		// then sets the starting acting.
		OnInit();
		StartActing();
	}

	// 현재 값들을 기본 값으로 되돌린다.
	public void InitCurrent()
	{
		currentMana = xml.mana;
		currentAttack = xml.attack;
		// The maximum resets to the xml health as well, dropping any raised maximum.
		maxHealth = xml.health;
		currentHealth = xml.health;
		currentMove = xml.move;
	}

	public void InitActing()
	{
		OnInitActing();
	}

	public void AddHealth(int value)
	{
		// Adds a signed amount and clamps the result to 0..maxHealth. Example: health 3 of max 5
		// with AddHealth(4) gives 5, and AddHealth(-9) gives 0.
		currentHealth += value;

		if (currentHealth > maxHealth)
		{
			currentHealth = maxHealth;
		}

		if (currentHealth < 0)
		{
			currentHealth = 0;
		}
	}

	public void AddMove(int value)
	{
		// Only the lower bound is clamped, so move can rise above the xml value. Example: move 2
		// with AddMove(-5) gives 0. The move diamond is rebuilt on the next GetMoveCoordinates
		// call.
		currentMove += value;

		if (currentMove < 0)
		{
			currentMove = 0;
		}
	}

	public int GetValue(int index)
	{
		// An out-of-range index returns 0.
		return GetListValue(xml.values, index, 0);
	}

	// 무기 종류에 따른 데미지. 없으면 -1.
	public int GetComputeAttack(Weapon.Kind kind)
	{
		// Every Normal kind uses currentAttack. Skill and SkillExplosion kinds index their xml
		// list by their offset from the first kind of their range. Example: Skill03 reads
		// skillAttacks[2], or gets -1 if that list is shorter.
		if (kind >= Weapon.Kind.Normal01 && kind <= Weapon.Kind.Normal10)
		{
			return currentAttack;
		}

		if (kind >= Weapon.Kind.Skill01 && kind <= Weapon.Kind.Skill10)
		{
			return GetListValue(xml.skillAttacks, kind - Weapon.Kind.Skill01, -1);
		}

		if (kind >= Weapon.Kind.SkillExplosion01 && kind <= Weapon.Kind.SkillExplosion10)
		{
			return GetListValue(xml.skillExplosionAttacks, kind - Weapon.Kind.SkillExplosion01, -1);
		}

		return -1;
	}

	// 한 번 공격에 때리는 횟수.
	public int GetAttackCount()
	{
		// Equals the number of normalised hit times in the xml, so an empty list means zero hits.
		return xml.attackNormalizedTimes.Count;
	}

	public float GetAttackNormalizedTime(int index)
	{
		// An out-of-range index returns 0 rather than throwing.
		if (index < 0 || index >= xml.attackNormalizedTimes.Count)
		{
			return 0.0f;
		}

		return xml.attackNormalizedTimes[index];
	}

	public float GetEffectAttackNormalizedTime()
	{
		return xml.effectAttackNormalizedTime;
	}

	public float GetEffectMagicNormalizedTime()
	{
		return xml.effectMagicNormalizedTime;
	}

	public float GetSkillFireNormalizedTime()
	{
		return xml.skillFireNormalizedTime;
	}

	//***********************************************************
	// Coordinates
	//***********************************************************

	// 공격 범위. null 이면 공격할 수 없다.
	public IList<Coordinate> GetAttackCoordinates()
	{
		// Returns the stored list itself rather than a copy, as the other coordinate getters do.
		return attackCoordinates;
	}

	public IList<Coordinate> GetAttackExplosionCoordinates()
	{
		return attackExplosionCoordinates;
	}

	// 스킬 범위. null 이면 스킬 범위가 없다.
	public IList<Coordinate> GetSkillCoordinates()
	{
		return skillCoordinates;
	}

	public IList<Coordinate> GetSkillExplosionCoordinates()
	{
		return skillExplosionCoordinates;
	}

	public IList<Coordinate> GetMagicCoordinates()
	{
		return magicCoordinates;
	}

	public IList<Coordinate> GetMagicExplosionCoordinates()
	{
		return magicExplosionCoordinates;
	}

	// 소환 범위. null 이면 보통의 입구 타일들이다.
	public IList<Coordinate> GetEntranceCoordinates()
	{
		return entranceCoordinates;
	}

	// 이동 범위. (현재 이동력) null 이면 움직이지 않는 유닛이다.
	public IList<Coordinate> GetMoveCoordinates()
	{
		// A unit whose xml move is 0 or less gets null, even if AddMove raised currentMove.
		if (xml.move <= 0)
		{
			return null;
		}

		// Rebuilds only when currentMove has changed. The same list object is returned every time,
		// so a caller still holding it sees its contents change after a rebuild.
		if (moveCoordinatesRange != currentMove)
		{
			moveCoordinatesRange = currentMove;
			moveCoordinates.Clear();
			AddDiamond(moveCoordinates, currentMove);
		}

		return moveCoordinates;
	}

	private void InitCoordinates()
	{
		// Resets the cache marker so the move diamond is rebuilt on the next request.
		moveCoordinatesRange = -1;

		// 공격 : 사거리 안의 타일들. (정확히 사거리의 직선 위치가 아니면 반 공격)
		attackCoordinates = null;
		if (xml.attackRange > 0)
		{
			attackCoordinates = new List<Coordinate>();

			// A cross gives 4 × range tiles; a square gives every offset within range except the
			// centre. Example: range 2 gives 8 tiles as a cross and 24 as a square.
			if (xml.oneDirectionAttack)
			{
				AddCross(attackCoordinates, xml.attackRange);
			}
			else
			{
				AddSquare(attackCoordinates, xml.attackRange, false);
			}
		}

		attackExplosionCoordinates = null;
		// An explosion list exists only when its targeting list does; skill and magic use the same
		// pairing.
		if (attackCoordinates != null)
		{
			attackExplosionCoordinates = CreateExplosionCoordinates(xml.attackExplosionCoordinates, xml.attackExplosionRange);
		}

		// 스킬 : xml 좌표가 있으면 그것, 없으면 스킬 사거리.
		skillCoordinates = null;
		if (xml.skillCoordinates.Count > 0)
		{
			// xml skill coordinates win over skillRange and are used as the same list object.
			skillCoordinates = xml.skillCoordinates;
		}
		else if (xml.skillRange > 0)
		{
			skillCoordinates = new List<Coordinate>();
			// Skill, magic and entrance squares include the centre offset (0,0), unlike the attack
			// square.
			AddSquare(skillCoordinates, xml.skillRange, true);
		}

		skillExplosionCoordinates = null;
		if (skillCoordinates != null)
		{
			skillExplosionCoordinates = CreateExplosionCoordinates(xml.skillExplosionCoordinates, xml.skillExplosionRange);
		}

		// 마법.
		magicCoordinates = null;
		if (xml.magicRange > 0)
		{
			magicCoordinates = new List<Coordinate>();
			AddSquare(magicCoordinates, xml.magicRange, true);
		}

		magicExplosionCoordinates = null;
		if (magicCoordinates != null)
		{
			magicExplosionCoordinates = CreateExplosionCoordinates(xml.magicExplosionCoordinates, xml.magicExplosionRange);
		}

		// 소환.
		entranceCoordinates = null;
		if (xml.entranceRange > 0)
		{
			entranceCoordinates = new List<Coordinate>();
			AddSquare(entranceCoordinates, xml.entranceRange, true);
		}
	}

	// 폭발 범위 : xml 좌표가 있으면 그것, 없으면 목표 타일에서 폭발 사거리까지.
	private List<Coordinate> CreateExplosionCoordinates(List<Coordinate> xmlCoordinates, int range)
	{
		if (xmlCoordinates.Count > 0)
		{
			// Returns the xml list itself. Otherwise range 0 builds the single offset (0,0), and a
			// negative range builds an empty list.
			return xmlCoordinates;
		}

		List<Coordinate> coordinates = new List<Coordinate>();
		AddSquare(coordinates, range, true);

		return coordinates;
	}

	// 가로, 세로로 range 칸 안의 타일들.
	private static void AddSquare(List<Coordinate> coordinates, int range, bool center)
	{
		// Builds a (2·range+1)² block in row order, y outer and x inner. With center false the
		// (0,0) offset is left out.
		for (int y = -range; y <= range; ++y)
		{
			for (int x = -range; x <= range; ++x)
			{
				if (center == false && x == 0 && y == 0)
				{
					continue;
				}

				coordinates.Add(new Coordinate(x, y));
			}
		}
	}

	// 상하좌우 직선으로 range 칸 안의 타일들.
	private static void AddCross(List<Coordinate> coordinates, int range)
	{
		// Adds the four directions interleaved by distance: (i,0), (-i,0), (0,i), (0,-i) for i
		// from 1 to range.
		for (int i = 1; i <= range; ++i)
		{
			coordinates.Add(new Coordinate(i, 0));
			coordinates.Add(new Coordinate(-i, 0));
			coordinates.Add(new Coordinate(0, i));
			coordinates.Add(new Coordinate(0, -i));
		}
	}

	// 걸어서 range 칸 안의 타일들. (자기 자리 제외)
	private static void AddDiamond(List<Coordinate> coordinates, int range)
	{
		for (int y = -range; y <= range; ++y)
		{
			for (int x = -range; x <= range; ++x)
			{
				if (x == 0 && y == 0)
				{
					continue;
				}

				// Keeps offsets whose Manhattan distance is at most range. Example: range 1 gives
				// 4 tiles, range 2 gives 12, and range 0 gives none.
				if (Mathf.Abs(x) + Mathf.Abs(y) > range)
				{
					continue;
				}

				coordinates.Add(new Coordinate(x, y));
			}
		}
	}

	//***********************************************************
	// Sounds
	//***********************************************************

	public Sound.Type GetSoundAttackFire(int index)
	{
		// Per-index lookup that falls back to Sound.Type.None when the index has no entry.
		return (Sound.Type)GetListValue(xml.soundAttackFire, index, (int)Sound.Type.None);
	}

	public Sound.Type GetSoundSkillFire()
	{
		return (Sound.Type)xml.soundSkillFire;
	}

	public Sound.Type GetSoundExplosionFire()
	{
		return (Sound.Type)xml.soundExplosionFire;
	}

	public Sound.Type GetSoundExplosionHit(int index)
	{
		return (Sound.Type)GetListValue(xml.soundExplosionHit, index, (int)Sound.Type.None);
	}

	public Sound.Type GetSoundBeHit()
	{
		return GetRandomSound(xml.soundBeHit);
	}

	public Sound.Type GetSoundBeBigHit()
	{
		return GetRandomSound(xml.soundBeBigHit);
	}

	public Sound.Type GetSoundDie()
	{
		return (Sound.Type)xml.soundDie;
	}

	public Sound.Type GetSoundMove()
	{
		return (Sound.Type)xml.soundMove;
	}

	public Sound.Type GetSoundMagicFire()
	{
		return (Sound.Type)xml.soundMagicFire;
	}

	public Sound.Type GetSoundEmotion(EmotionType type)
	{
		switch (type)
		{
		case EmotionType.EmotionHi:
			return (Sound.Type)xml.soundEmotionHi;
		case EmotionType.EmotionSmile:
			return (Sound.Type)xml.soundEmotionSmile;
		case EmotionType.EmotionAngry:
			return (Sound.Type)xml.soundEmotionAngry;
		case EmotionType.EmotionCry:
			return (Sound.Type)xml.soundEmotionCry;
		}

		// Any other EmotionType value returns None.
		return Sound.Type.None;
	}

	// 무기가 맞았을 때의 사운드.
	public Sound.Type ComputeHitSound(Weapon.Kind kind)
	{
		// Uses the same offset rule as GetComputeAttack, except that Normal kinds also index by
		// their offset, into soundAttackHit.
		if (kind >= Weapon.Kind.Normal01 && kind <= Weapon.Kind.Normal10)
		{
			return (Sound.Type)GetListValue(xml.soundAttackHit, kind - Weapon.Kind.Normal01, (int)Sound.Type.None);
		}

		if (kind >= Weapon.Kind.Skill01 && kind <= Weapon.Kind.Skill10)
		{
			return (Sound.Type)GetListValue(xml.soundSkillHit, kind - Weapon.Kind.Skill01, (int)Sound.Type.None);
		}

		if (kind >= Weapon.Kind.SkillExplosion01 && kind <= Weapon.Kind.SkillExplosion10)
		{
			// SkillExplosion hits read soundExplosionHit, the same list GetSoundExplosionHit uses.
			return (Sound.Type)GetListValue(xml.soundExplosionHit, kind - Weapon.Kind.SkillExplosion01, (int)Sound.Type.None);
		}

		return Sound.Type.None;
	}

	private Sound.Type GetRandomSound(List<int> sounds)
	{
		if (sounds.Count == 0)
		{
			return Sound.Type.None;
		}

		// UnityEngine.Random.Range with ints excludes the upper bound, so any index from 0 to
		// Count-1 can be picked.
		return (Sound.Type)sounds[Random.Range(0, sounds.Count)];
	}

	/// <summary>
	/// Shared bounds-checked read: a negative or too-large index returns the given default instead
	/// of throwing.
	/// </summary>
	private static int GetListValue(List<int> values, int index, int defaultValue)
	{
		if (index < 0 || index >= values.Count)
		{
			return defaultValue;
		}

		return values[index];
	}
}
