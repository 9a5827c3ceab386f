/*
 * Rebuilds buffs on units from a server packet. Init stores the unit and item managers, finds the
 * buff manager, and fills a table that maps each unit type to the method that recreates that
 * type's buff. Add then reads the buff list from a packet. Do, called per unit, runs the matching
 * method for every entry with that unit's id and copies the entry's lifetime onto the returned
 * buff. Init must come before Add and Do, or they log and return.
 */
using System.Collections.Generic;
using UnityEngine;

// 버프를 붙인다.
public class ResumeBuffs
{
	// BuffManager.
	private BuffManager buffManager;

	// UnitManager.
	private UnitManager unitManager;

	// ItemManager.
	private ItemManager itemManager;

	// 리스트.
	private List<ResumeBuffData> datas = new List<ResumeBuffData>();

	// 메소드 델리게이트.
	private delegate Buff MethodDelegate(ResumeBuffData data, Identifier identifier);

	// 메소드.
	private Dictionary<Identifier.Type, MethodDelegate> methods = new Dictionary<Identifier.Type, MethodDelegate>();

	// 생성자.
	public ResumeBuffs()
	{
	}

	// 초기화.
	public void Init(UnitManager theUnitManager, ItemManager theItemManager)
	{
		unitManager = theUnitManager;
		itemManager = theItemManager;

		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");

		if (buffManager == null)
		{
		    MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		AddMethods();
	}

	// 메소드들 추가.
	private void AddMethods()
	{
		// Clearing first lets Init run again, since Dictionary.Add throws ArgumentException on a
		// key that is already present.
		methods.Clear();
		// Each type maps to one recreate method. AddBuff skips a type that is missing here without
		// any log, so a new buff type needs a line here.
		methods.Add(Identifier.Type.ItemAttack, new MethodDelegate(AddBuffItemAttack));
		methods.Add(Identifier.Type.ItemHealth, new MethodDelegate(AddBuffItemHealth));
		methods.Add(Identifier.Type.ItemHider, new MethodDelegate(AddBuffItemHider));
		methods.Add(Identifier.Type.ItemMove, new MethodDelegate(AddBuffItemMove));
		methods.Add(Identifier.Type.AttackUp, new MethodDelegate(AddBuffAttackUp));
		methods.Add(Identifier.Type.Repay, new MethodDelegate(AddBuffRepay));
		methods.Add(Identifier.Type.Shield, new MethodDelegate(AddBuffShield));
		methods.Add(Identifier.Type.Silence, new MethodDelegate(AddBuffSilence));
		methods.Add(Identifier.Type.Slowing, new MethodDelegate(AddBuffSlowing));
		methods.Add(Identifier.Type.Chef, new MethodDelegate(AddBuffChef));
		methods.Add(Identifier.Type.IceQueen, new MethodDelegate(AddBuffIceQueen));
		methods.Add(Identifier.Type.InvisibleMan, new MethodDelegate(AddBuffInvisibleMan));
		methods.Add(Identifier.Type.Pinocchio, new MethodDelegate(AddBuffPinocchio));
		methods.Add(Identifier.Type.SchoolBully, new MethodDelegate(AddBuffSchoolBully));
		methods.Add(Identifier.Type.Sealer, new MethodDelegate(AddBuffSealer));
		methods.Add(Identifier.Type.ShadowNinja, new MethodDelegate(AddBuffShadowNinja));
		methods.Add(Identifier.Type.Submarine, new MethodDelegate(AddBuffSubmarine));
		methods.Add(Identifier.Type.YiSunSin, new MethodDelegate(AddBuffYiSunSin));
		methods.Add(Identifier.Type.Biker, new MethodDelegate(AddBuffBiker));
		methods.Add(Identifier.Type.GuanYu, new MethodDelegate(AddBuffGuanYu));
		methods.Add(Identifier.Type.Viper, new MethodDelegate(AddBuffViper));
	}

	// 제거하기.
	public void Clear()
	{
		datas.Clear();
	}

	// 리스트에 추가하기.
	public void Add(SP2Packet respond)
	{
		if (buffManager == null)
		{
		    MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Each packet replaces the whole list instead of adding to it.
		datas.Clear();

		// The layout is a count, then four ints per entry in the order id, type, live, value; a
		// count of 2 reads 1 + 2 × 4 = 9 ints, and a count of 0 or less leaves the list empty.
		int num = respond.PopInt();

		for (int i = 0; i < num; i++)
		{
			int id = respond.PopInt();
			int type = respond.PopInt();
			int live = respond.PopInt();
			int value = respond.PopInt();

			datas.Add(new ResumeBuffData(id, type, live, value));
		}
	}

	// 객체 넘기기.
	public void Do(Identifier identifier)
	{
		if (identifier == null || buffManager == null || unitManager == null || itemManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Several entries may share one unit id, so a unit can get several buffs in one call;
		// entries for other units wait for their own Do call.
		foreach (ResumeBuffData data in datas)
		{
			if (data.Id != identifier.Id)
				continue;

			AddBuff(data, identifier);
		}
	}


	// 넘기기.
	private void AddBuff(ResumeBuffData data, Identifier identifier)
	{
		if (!methods.ContainsKey(data.Type))
			return;

		Buff buff = methods[data.Type](data, identifier);

		// Null means no buff came back, for example when FireSkill skipped a skill already in the
		// Stay state; there is then no lifetime to set.
		if (buff != null)
			buff.Live = data.Live;
	}

	// 리턴.
	public IList<ResumeBuffData> GetResumeBuffDatas()
	{
		// The caller gets a read-only view over the same list, so a later Add shows through it.
		return datas.AsReadOnly();
	}

	// 아이템 공격.
	private Buff AddBuffItemAttack(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffItemAttack>(identifier, identifier.gameObject, true);
	}

	// 아이템 체력.
	private Buff AddBuffItemHealth(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffItemHealth>(identifier, identifier.gameObject, true);
	}

	// 아이템 히더.
	private Buff AddBuffItemHider(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffItemHider>(identifier, identifier.gameObject, true);
	}

	// 아이템 무브.
	private Buff AddBuffItemMove(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffItemMove>(identifier, identifier.gameObject, true);
	}

	// 공격 강화.
	private Buff AddBuffAttackUp(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffAttackUp>(identifier, identifier.gameObject, true);
	}

	// 리페이.
	private Buff AddBuffRepay(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffRepay>(identifier, identifier.gameObject, true);
	}

	// 방어막.
	private Buff AddBuffShield(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffShield>(identifier, identifier.gameObject, true);
	}

	// 봉인.
	private Buff AddBuffSilence(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffSilence>(identifier, identifier.gameObject, true);
	}

	// 슬로잉.
	private Buff AddBuffSlowing(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffSlowing>(identifier, identifier.gameObject, true);
	}

	// 아이스.
	private Buff AddBuffIceQueen(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffIceQueen>(identifier, identifier.gameObject, true);
	}

	// 인비지블.
	private Buff AddBuffInvisibleMan(ResumeBuffData data, Identifier identifier)
	{
		// This type is restored by firing the unit's own skill with map index 0 and no target; the
		// Buff component found on the unit afterwards is returned.
		return FireSkill(identifier, 0, null);
	}

	// 피노.
	private Buff AddBuffPinocchio(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffPinocchio>(identifier, identifier.gameObject, true);
	}

	// 학교왕.
	private Buff AddBuffSchoolBully(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffSchoolBully>(identifier, identifier.gameObject, true);
	}

	// 섭마린.
	private Buff AddBuffSubmarine(ResumeBuffData data, Identifier identifier)
	{
		return FireSkill(identifier, 0, null);
	}

	// 이순신.
	private Buff AddBuffYiSunSin(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffYiSunSin>(identifier, identifier.gameObject, true);
	}

	// 바이크.
	private Buff AddBuffBiker(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffBiker>(identifier, identifier.gameObject, true);
	}

	// 관우.
	private Buff AddBuffGuanYu(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffGuanYu>(identifier, identifier.gameObject, true);
	}

	// 바이퍼.
	private Buff AddBuffViper(ResumeBuffData data, Identifier identifier)
	{
		return buffManager.Add<BuffViper>(identifier, identifier.gameObject, true);
	}

	// 닌자.
	private Buff AddBuffShadowNinja(ResumeBuffData data, Identifier identifier)
	{
		BuffShadowNinja ninja = buffManager.Add<BuffShadowNinja>(identifier, identifier.gameObject, true);

		if (ninja == null)
			return null;

		// Scans every item, and each one owned by this unit overwrites TargetMapIndex, so with
		// several owned items the last one enumerated wins and with none the buff keeps its own
		// value.
		Dictionary<int, Item>.Enumerator enumerator = itemManager.GetItems();

		while (enumerator.MoveNext())
		{
			Item item = enumerator.Current.Value;

			if (item == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				continue;
			}

			if (item.OwnerId != identifier.Id)
				continue;

			Identifier idItem = item.GetComponent<Identifier>();

			if (idItem == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				continue;
			}

			ninja.TargetMapIndex = idItem.MapIndex;
		}

		return ninja;
	}

	// 실러.
	private Buff AddBuffSealer(ResumeBuffData data, Identifier identifier)
	{
		// For this type the entry's Value holds a unit id: the skill fired is the one on that
		// unit, with the buffed unit passed as its target, so the Buff returned comes from the
		// Value unit.
		Identifier target = unitManager.Id.Find(data.Value);

		if (target == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}

		return FireSkill(target, 0, identifier);
	}

	// 셰프.
	private Buff AddBuffChef(ResumeBuffData data, Identifier identifier)
	{
		BuffChef chef = buffManager.Add<BuffChef>(identifier, identifier.gameObject, true);

		if (chef == null)
			return null;

		// Here Value serves as the attack amount and the lifetime is set directly; returning null
		// makes AddBuff leave Live as set here.
		chef.SetAttackAndLive(data.Value, data.Live);

		return null;
	}

	// FireSkill.
	private Buff FireSkill(Identifier identifier, int mapIndex, Identifier identifierTarget)
	{
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}

		Skill skill = identifier.GetComponent<Skill>();

		if (skill == null)
			return null;

		// A skill already in the Stay state is not fired again and yields null.
		if (skill.TheState == Skill.State.Stay)
			return null;

		// Arguments go in the order map index, then target, the same order used by the FireSkill
		// in the other Resume classes.
		skill.AddArgument(mapIndex);
		skill.AddArgument(identifierTarget);
		skill.Fire();

		// The result is whatever Buff component is on the unit after Fire; GetComponent returns
		// the first one if there are several.
		return identifier.GetComponent<Buff>();
	}
}
