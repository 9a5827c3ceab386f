/// <summary>
/// Shows two representative units, one left and one right, picked from the player's account data.
/// OnInit looks up the card info, user and unit-maker components. Only when all three are found
/// does it create one RepresentUnit per side in representUnits. OnShow then fills both sides. Each
/// side takes one of the first two entity-level entries, in ascending sort order, whose card is
/// neither Magic nor a token. Any side still unset gets a random owned card. Both units are
/// displayed, and the LobbyGround prefab is added under the unit maker. OnInit must run first,
/// because OnShow uses userManager and uiUnitMaker without null checks.
/// </summary>
public class RepresentaiveWnd : Wnd
{
	public enum SelectType
	{
		None = 0,
		SelectLeft = 1,
		SelectRight
	}

	private enum Prefab
	{
		LobbyGround = 0
	}

	private CardInfoManager cardInfoManager;

	private UserManager userManager;

	private UIUnitMaker uiUnitMaker;

	/// <summary>
	/// Holds one unit per side; AddRepresentUnit refuses a second entry for a side already present.
	/// </summary>
	private System.Collections.Generic.Dictionary<SelectType, RepresentUnit> representUnits = new System.Collections.Generic.Dictionary<SelectType, RepresentUnit>();

	public override void SetType()
	{
		wndType = WndType.Representaive;
	}

	protected override void OnInit()
	{
		cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
		if (cardInfoManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
		}
		else
		{
			userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
			if (userManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
			}
			else
			{
				uiUnitMaker = MonoSingleton<UtilManager>.Instance.FindComponent<UIUnitMaker>("UIUnitMaker");
				if (uiUnitMaker == null)
				{
					MonoSingleton<CLog>.Instance.ErrorLog(3);
				}
				else
				{
					AddRepresentUnit(SelectType.SelectLeft);
					AddRepresentUnit(SelectType.SelectRight);
				}
			}
		}
	}

	/// <summary>
	/// Creates, initialises and registers the unit for a side. A side that is already present logs
	/// error 1 and keeps its existing unit.
	/// </summary>
	private void AddRepresentUnit(SelectType type)
	{
		if (representUnits.ContainsKey(type))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		RepresentUnit representUnit = new RepresentUnit();
		if (representUnit == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		representUnit.Init();
		representUnit.SetSelectType(type);
		representUnits.Add(type, representUnit);
	}

	protected override void OnShow()
	{
		ShowEntityLevelUnit();
		// GetPrefab(0) lines up with Prefab.LobbyGround, and the ground is parented to the unit
		// maker's object.
		UnityEngine.GameObject gameObject = NGUITools.AddChild(uiUnitMaker.gameObject, GetPrefab(0));
		if (gameObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		else
		{
			gameObject.transform.localPosition = new UnityEngine.Vector3(0.6f, 0f, 1.2f);
		}
	}

	private void ShowEntityLevelUnit()
	{
		System.Collections.Generic.List<EntityLevelData> datas = userManager.EntityLevel.GetDatas(userManager.MyAccount);
		// Sorting first makes the choice repeatable: the left side gets the first qualifying entry
		// in ascending order and the right side gets the second.
		datas.Sort(EntityLevelData.AscendingSort);
		Identifier.Type type = Identifier.Type.None;
		Identifier.Type type2 = Identifier.Type.None;
		System.Collections.Generic.List<EntityLevelData>.Enumerator enumerator = datas.GetEnumerator();
		while (enumerator.MoveNext())
		{
			EntityLevelData current = enumerator.Current;
			Identifier identifier = cardInfoManager.GetIdentifier((Identifier.Type)current.Type);
			// Skips entries whose type has no identifier, is Magic, or is a token. Qualifying
			// entries found after both sides are set are ignored.
			if (!(identifier == null) && identifier.TheKind != Identifier.Kind.Magic && !identifier.IsToken())
			{
				if (type == Identifier.Type.None)
				{
					type = identifier.TheType;
					representUnits[SelectType.SelectLeft].RealType = type;
				}
				else if (type2 == Identifier.Type.None)
				{
					type2 = identifier.TheType;
					representUnits[SelectType.SelectRight].RealType = type2;
				}
			}
		}
		// Any side still at None gets a random owned card here, and both units are viewed.
		ShowUnit();
		// Only one qualifying entry was found, so the right side came from the random pick;
		// CheckRightUnit re-rolls it if it matches the left.
		if (type != 0 && type2 == Identifier.Type.None)
		{
			CheckRightUnit();
		}
	}

	private void ShowUnit()
	{
		foreach (System.Collections.Generic.KeyValuePair<SelectType, RepresentUnit> representUnit in representUnits)
		{
			if (representUnit.Value.RealType == Identifier.Type.None)
			{
				int num = RandomNumberCreate();
				representUnit.Value.RealType = (Identifier.Type)num;
			}
			representUnit.Value.ViewUnit(representUnit.Value.RealType);
		}
	}

	/// <summary>
	/// Returns the type of a random owned card that CheckUnitType accepts. Returns 0 when a manager
	/// is missing, the account has no cards, or every card is rejected. The pre-scan ensures at
	/// least one acceptable index exists, so the retry loop ends. Example: with 5 cards where only
	/// index 3 is acceptable, Range(0, 5) is drawn until it yields 3.
	/// </summary>
	private int RandomNumberCreate()
	{
		if (userManager == null || cardInfoManager == null)
		{
			return 0;
		}
		System.Collections.Generic.IList<CardData> datas = userManager.Card.GetDatas(userManager.MyAccount);
		if (datas.Count == 0)
		{
			return 0;
		}
		bool hasCandidate = false;
		for (int i = 0; i < datas.Count && !hasCandidate; i++)
		{
			hasCandidate = !CheckUnitType((Identifier.Type)datas[i].Type);
		}
		if (!hasCandidate)
		{
			return 0;
		}
		// The int overload of Range excludes its upper bound, so index stays within 0 to Count -
		// 1.
		int index = UnityEngine.Random.Range(0, datas.Count);
		while (CheckUnitType((Identifier.Type)datas[index].Type))
		{
			index = UnityEngine.Random.Range(0, datas.Count);
		}
		return datas[index].Type;
	}

	/// <summary>
	/// True means the type must not be picked: it has no identifier, it is Magic, it is a token, or
	/// a unit already holds it as TheType.
	/// </summary>
	private bool CheckUnitType(Identifier.Type type)
	{
		Identifier identifier = cardInfoManager.GetIdentifier(type);
		if (identifier == null)
		{
			return true;
		}
		if (identifier.TheKind == Identifier.Kind.Magic || identifier.IsToken())
		{
			return true;
		}
		foreach (System.Collections.Generic.KeyValuePair<SelectType, RepresentUnit> representUnit in representUnits)
		{
			if (representUnit.Value.TheType == type)
			{
				return true;
			}
		}
		return false;
	}

	private void CheckRightUnit()
	{
		if (!representUnits.ContainsKey(SelectType.SelectRight) || !representUnits.ContainsKey(SelectType.SelectLeft))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// Re-rolls only on a clash; the new value is both stored and viewed.
		if (representUnits[SelectType.SelectRight].RealType == representUnits[SelectType.SelectLeft].RealType)
		{
			int num = RandomNumberCreate();
			representUnits[SelectType.SelectRight].RealType = (Identifier.Type)num;
			representUnits[SelectType.SelectRight].ViewUnit((Identifier.Type)num);
		}
	}

	/// <summary>
	/// Calls SetAnimatorLayer(true) on every registered unit.
	/// </summary>
	public void SetAnimatorLayer()
	{
		foreach (System.Collections.Generic.KeyValuePair<SelectType, RepresentUnit> representUnit in representUnits)
		{
			representUnit.Value.SetAnimatorLayer(true);
		}
	}
}
