/*
 * Passive, single-use skill that records the data of a token handed to it and reports whether
 * revival is still available. CreateToken stores the token's account, id, type and map index for
 * other code to read through the properties. It also clears PlusGraveUI on the caster and
 * subscribes OnEventDieAction to the DieAction damage event. The handler unsubscribes itself, so
 * it runs at most once per subscription.
 */
using UnityEngine;

public class SkillJason : Skill
{
	/// <summary>
	/// RemainTurn returns these raw values, so callers see 0 while revival is possible and -1 once
	/// it is not.
	/// </summary>
	public enum Revival
	{
		Unable = -1,
		Able   = 0,
	}
	
	private int				tokenAccount    = -1;
	private int				tokenId         = -1;
	private Identifier.Type tokenType;
	private int				tokenMapIndex   = -1;
	
	private ActionManager	actionManager       = null; // Init 때 Get.
	private DieAction		dieAction           = null; // Init 때 Get.
	private Ability			ability             = null; // Init 때 Get. OnInitBookUI에서 ability 변경.
	private Revival			revival             = Revival.Able; // OnDamageCompleteAction에서 Set.

	public SkillJason()
	{
	}

	protected override void SetType()
	{
		type = global::Skill.Type.Jason;
	}

	public int TokenAccount
	{
		get
		{
			return tokenAccount;
		}
	}

	public int TokenId
	{
		get
		{
			return tokenId;
		}
	}
	
	public Identifier.Type TokenType
	{
		get
		{
			return tokenType;
		}
	}
	
	public int TokenMapIndex
	{
		get
		{
			return tokenMapIndex;
		}
	}

	public Revival TheRevival
	{
		get
		{
			return revival;
		}
		set
		{
			revival = value;
		}
	}

	protected override void OnInit()
	{
		actionManager = GetComponent<ActionManager>();
		if (actionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		dieAction = GetComponent<DieAction>();
		if (dieAction == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		ability = GetComponent<Ability>();
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// Skipped when any of the three components is missing, so the passive setup then does not
		// run.
		SetPassive();
		SetPassiveState(Skill.PassiveState.Disposable);
	}

	protected override void OnInitBookUI(Ability theAbility)
	{
		// The book UI path takes the Ability from the caller and sets the passive state without
		// looking up ActionManager or DieAction.
		ability = theAbility;

		SetPassive();
		SetPassiveState(Skill.PassiveState.Disposable);
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillJason_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
	}

	public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
	{
		if (identifier == null ||
			dieAction == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		tokenAccount = theAccount;
		tokenId = theId;
		tokenType = theType;
		tokenMapIndex = mapIndex;

		identifier.PlusGraveUI = false;
		dieAction.OnEventDamageAction += OnEventDieAction;
	}

	protected override void OnEventDieAction()
	{
		if (dieAction == null)
		{
			return;
		}

		dieAction.OnEventDamageAction -= OnEventDieAction;
	}

	// @ Extension
	public override int RemainTurn()
	{
		return (int)revival;
	}
}
