/*
 * Base for loading steps that preload what a match needs. Init resolves the shared managers,
 * empties cardInfoManager and then calls the OnInit hook; Do runs SetArguments, empties the
 * argument list, calls OnDo and marks the step Acting. While Acting, Update forwards to OnUpdate
 * each frame, and IsActing reports it. The protected Load helpers each handle a type together with
 * the token types preLoader lists for it, requesting effects, sounds, identifiers, illustrations
 * and skill icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Loading에서 필요한 것들을 미리 Load한다.
public class BaseLoading
{
	protected const int MaxLoadCount = 10;

	protected enum State
	{
		Acting,
		End
	};
	/// <summary>
	/// Filled by AddArgument before Do; subclasses read it in SetArguments, because Do empties it
	/// right after that call.
	/// </summary>
	protected ArrayList arguments = new ArrayList();

	/// <summary>
	/// This class only ever sets Acting; a subclass has to set End, or IsActing stays true and
	/// OnUpdate keeps running.
	/// </summary>
	protected State state = State.Acting;
	protected int index = 0;
	protected LoadingWnd loadingWnd = null;
	protected IdentifierManager identifierManager = null;
	protected CardInfoManager cardInfoManager = null;
	protected EffectManager effectManager = null;
	protected PreLoader preLoader = null;
	private AtlasManager atlasManager = null;
	private XmlBuffManager xmlBuffManager = null;
	private XmlEntityManager xmlEntityManager = null;
	private XmlItemManager xmlItemManager = null;
	protected List<Identifier.Type> identifierTypes = new List<Identifier.Type>();

	public BaseLoading()
	{
	}

	/// <summary>
	/// Stops at the first missing manager with its own log code, leaving later fields null and
	/// skipping OnInit; the load helpers null-check their managers for that reason.
	/// </summary>
	public void Init()
	{
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		identifierManager = MonoSingleton<UtilManager>.Instance.FindComponent<IdentifierManager>("IdentifierManager");
		if (identifierManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		preLoader = MonoSingleton<UtilManager>.Instance.FindComponent<PreLoader>("PreLoader");
		if (preLoader == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
		if (cardInfoManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		// Emptied as soon as it is found, before the remaining lookups, so this happens even if a
		// later lookup fails.
		cardInfoManager.Clear();
		atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
		if (atlasManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		TopWnd theTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (theTopWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		loadingWnd = theTopWnd.Find(WndType.Loading) as LoadingWnd;
		if (loadingWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}

		xmlBuffManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlBuffManager>("XmlBuffManager");
		if (xmlBuffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}

		xmlEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlEntityManager>("XmlEntityManager");
		if (xmlEntityManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}

		xmlItemManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlItemManager>("XmlItemManager");
		if (xmlItemManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(10);
			return;
		}

		OnInit();
	}

	public void InitWnd()
	{
		OnInitWnd();
	}

	protected virtual void OnInit()
	{

	}

	protected virtual void OnInitWnd()
	{

	}

	protected virtual void SetArguments()
	{

	}

	/// <summary>
	/// SetArguments has to see the arguments queued by AddArgument; they are then discarded so the
	/// next Do starts with an empty list.
	/// </summary>
	public void Do()
	{
		SetArguments();
		arguments.Clear();
		OnDo();
		state = State.Acting;
	}

	protected virtual void OnDo()
	{
	}

	/// <summary>
	/// Once state is End, OnUpdate is no longer called.
	/// </summary>
	public void Update()
	{
		if (state != State.Acting)
		{
			return;
		}
		OnUpdate();
	}

	protected virtual void OnUpdate()
	{
	}

	public bool	IsActing()
	{
		if (state == State.Acting)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates the effects listed for the type, then those of each token type; a null token list
	/// stops after the type itself.
	/// </summary>
	protected void LoadIdentifierEffect(Identifier.Type type)
	{
		if (preLoader == null)
		{
			return;
		}

		LoadEffect(type);
		IList<Identifier.Type> theTokenTypes = preLoader.GetTokenTypes(type);
		if (theTokenTypes == null)
		{
			return;
		}
		foreach(Identifier.Type theType in theTokenTypes)
		{
			LoadEffect(theType);
		}
	}

	private	void LoadEffect(Identifier.Type type)
	{
		if (preLoader == null || effectManager == null)
		{
			return;
		}
		
		IList<Effect.Type> theEffectTypes = preLoader.GetIdentifierEffects(type);
		if (theEffectTypes == null)
		{
			return;
		}
		foreach (Effect.Type theType in theEffectTypes)
		{
			effectManager.Create(theType, null, null, false, true);
		}
	}

	/// <summary>
	/// For the type itself only buff and unit sounds are loaded; item sounds are loaded only for
	/// token types, and LoadItemSound ignores anything outside the item range.
	/// </summary>
	protected void LoadIdentifierSound(Identifier.Type type)
	{
		if (preLoader == null)
		{
			return;
		}

		LoadBuffSound(type);
		LoadUnitSound(type);
		IList<Identifier.Type> theTokenTypes = preLoader.GetTokenTypes(type);
		if (theTokenTypes == null)
		{
			return;
		}
		foreach (Identifier.Type theType in theTokenTypes)
		{
			LoadBuffSound(theType);
			LoadUnitSound(theType);
			LoadItemSound(theType);
		}
	}

	/// <summary>
	/// Only types above None and below Unit are handled; each buff's clear, fire and loop sounds
	/// are loaded, and buffs whose XML fails to load are skipped.
	/// </summary>
	private	void LoadBuffSound(Identifier.Type type)
	{
		if (preLoader == null || xmlBuffManager == null)
		{
			return;
		}
		if (type == Identifier.Type.None)
		{
			return;
		}
		if (type >= Identifier.Type.Unit)
		{
			return;
		}
		IList<Buff.Type> theBuffTypes = preLoader.GetBuffs(type);
		if (theBuffTypes == null)
		{
			return;
		}
		foreach (Buff.Type theType in theBuffTypes)
		{
			XmlBuff theXmlBuff = xmlBuffManager.Load(theType.ToString());
			if (theXmlBuff == null)
			{
				continue;
			}
			MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlBuff.soundBuffClear, true);
			MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlBuff.soundBuffFire, true);
			MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlBuff.soundBuffLoop, true);
		}
	}

	private	void LoadUnitSound(Identifier.Type type)
	{
		if (xmlEntityManager == null)
		{
			return;
		}
		if (type == Identifier.Type.None)
		{
			return;
		}
		// Trap types go on to load even when they lie at or above Unit, while every other type at
		// or above Unit is skipped; a missing entity XML is logged.
		if (type >= Identifier.Type.TrapStart && type <= Identifier.Type.TrapEnd)
		{
		}
		else if (type >= Identifier.Type.Unit)
		{
			return;
		}
		XmlEntity theXmlEntity = xmlEntityManager.Load(type.ToString());
		if (theXmlEntity == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		LoadSounds(theXmlEntity.soundAttackFire);
		LoadSounds(theXmlEntity.soundAttackHit);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlEntity.soundSkillFire, true);
		LoadSounds(theXmlEntity.soundSkillHit);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlEntity.soundExplosionFire, true);
		LoadSounds(theXmlEntity.soundExplosionHit);
		LoadSounds(theXmlEntity.soundBeHit);
		LoadSounds(theXmlEntity.soundBeBigHit);
		LoadSounds(theXmlEntity.soundBeHit);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlEntity.soundEmotionHi, true);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlEntity.soundEmotionSmile, true);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlEntity.soundEmotionCry, true);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlEntity.soundEmotionAngry, true);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlEntity.soundDie, true);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlEntity.soundMove, true);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlEntity.soundMagicFire, true);
	}

	/// <summary>
	/// Loads every sound id in the list; foreach over a null list would throw, so each list field
	/// must be set.
	/// </summary>
	private void LoadSounds(List<int> types)
	{
		foreach(int theType in types)
		{
			MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theType, true);
		}
	}

	private void LoadItemSound(Identifier.Type type)
	{
		if (xmlItemManager == null)
		{
			return;
		}
		// ItemEnd is exclusive: only types from ItemStart up to but not including ItemEnd count as
		// items.
		if (type < Identifier.Type.ItemStart || type >= Identifier.Type.ItemEnd)
		{
			return;
		}
		XmlItem theXmlItem = xmlItemManager.Load(type.ToString());
		if (theXmlItem == null)
		{
			return;
		}
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlItem.soundAquireItem, true);
		MonoSingleton<SoundManager>.Instance.Load((Sound.Type)theXmlItem.soundDestroyItem, true);
	}

	/// <summary>
	/// Loads the identifier for the type, then one for each token type preLoader lists.
	/// </summary>
	protected void LoadIdentifier(Identifier.Type type)
	{
		if (identifierManager == null || preLoader == null)
		{
			return;
		}

		identifierManager.Load(type, false);
		IList<Identifier.Type> theTokenTypes = preLoader.GetTokenTypes(type);
		if (theTokenTypes == null)
		{
			return;
		}
		foreach(Identifier.Type theType in theTokenTypes)
		{
			identifierManager.Load(theType, false);
		}
	}

	/// <summary>
	/// Loads the illustration atlas named by the card ability, skipping types with no ability;
	/// unlike LoadSkillIcon, token types are not included.
	/// </summary>
	protected void LoadIllustration(Identifier.Type type)
	{
		if (cardInfoManager == null || atlasManager == null)
		{
			return;
		}

		Ability theAbility = cardInfoManager.GetAbility(type);
		if (theAbility == null)
		{
			return;
		}
		atlasManager.Load((AtlasManager.AtlasType)theAbility.Illustration, true);
	}

	/// <summary>
	/// Loads the skill icon atlas for the type and then for each of its token types.
	/// </summary>
	protected void LoadSkillIcon(Identifier.Type type)
	{
		if (preLoader == null)
		{
			return;
		}

		LoadSkillIconByType(type);
		IList<Identifier.Type> theTokenTypes = preLoader.GetTokenTypes(type);
		if (theTokenTypes == null)
		{
			return;
		}
		foreach(Identifier.Type theType in theTokenTypes)
		{
			LoadSkillIconByType(theType);
		}
	}

	private void LoadSkillIconByType(Identifier.Type type)
	{
		if (cardInfoManager == null || atlasManager == null)
		{
			return;
		}

		Ability theAbility = cardInfoManager.GetAbility(type);
		if (theAbility == null)
		{
			return;
		}
		atlasManager.Load((AtlasManager.AtlasType)theAbility.SkillIcon, true);
	}

	public void AddArgument(object argument)
	{
		arguments.Add(argument);
	}

	public	virtual void SetSound()
	{
	}
}
