/*
 * Sets up a challenge stage from an XML asset. Init stores the asset loader and the unit, user and
 * item managers. InitWnd finds the game window and loads the stage XML named after the level. The
 * deployment methods then read that XML to place the player's and the opponent's entities and the
 * neutral items. SetOpponentLeaderHealth replaces the opponent leader's health, and the getters
 * return mana, difficulty, gold, gems and hand cards from the XML. Init and InitWnd have to run
 * before the other calls, because those calls read the xml and the fields these two set.
 */
using System.Collections.Generic;
using UnityEngine;

public class Challenge
{
	/// <summary>
	/// Levels come in numbered bands: beginning from 1, intermediate from 101 and advanced from
	/// 1001. Each Max member is one past the last level of its band: BeginningMax is 12,
	/// IntermediateMax 108 and AdvancedMax 1011.
	/// </summary>
	public enum ChallengeLevel
	{
		None = 0,

		ChallengeBeginning01 = 1,
		ChallengeBeginning02,
		ChallengeBeginning03,
		ChallengeBeginning04,
		ChallengeBeginning05,
		ChallengeBeginning06,
		ChallengeBeginning07,
		ChallengeBeginning08,
		ChallengeBeginning09,
		ChallengeBeginning10,
		ChallengeBeginning11,
		BeginningMax,

		ChallengeIntermediate01 = 101,
		ChallengeIntermediate02,
		ChallengeIntermediate03,
		ChallengeIntermediate04,
		ChallengeIntermediate05,
		ChallengeIntermediate06,
		ChallengeIntermediate07,
		IntermediateMax,

		ChallengeAdvanced01 = 1001,
		ChallengeAdvanced02,
		ChallengeAdvanced03,
		ChallengeAdvanced04,
		ChallengeAdvanced05,
		ChallengeAdvanced06,
		ChallengeAdvanced07,
		ChallengeAdvanced08,
		ChallengeAdvanced09,
		ChallengeAdvanced10,
		AdvancedMax
	}
	
	private XmlChallenge xml;
	private AssetBundleLoader assetBundleLoader;
	private UnitManager unitManager;
	private UserManager userManager;
	private GameWnd gameWnd;
	private ItemManager itemManager;

	public Challenge()
	{
	}

	public void Init()
	{
		assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if (assetBundleLoader == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
		if (itemManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	public void InitWnd(ChallengeLevel theChallengeLevel)
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		LoadXml(theChallengeLevel);
	}
	
	private void LoadXml(ChallengeLevel theChallengeLevel)
	{
		if (assetBundleLoader == null) {
			return;
		}

		// The asset name is the fixed prefix followed by the enum member's name as text, such as
		// ChallengeBeginning03, not by its number.
		xml = assetBundleLoader.LoadXml<XmlChallenge>(XmlName() + theChallengeLevel.ToString());
		if (xml == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}
	
	private string XmlName()
	{
		return "x/ch/x";
	}

	public void DeploymentMyEntitys()
	{
		if (userManager == null || unitManager == null || gameWnd == null || itemManager == null) {
			return;
		}
		
		foreach (XmlChallenge.EntityData entityData in xml.myEntityDatas)
		{
			// Entity type values below 143 are created as units and all others as items; opponent
			// entities are split the same way.
			if(entityData.type < 143) {
				DeploymentUnit(entityData, userManager.MyAccount);
			}
			else {
				DeploymentItem(entityData, userManager.MyAccount, Identifier.Team.My);
			}
		}
	}
	
	private void DeploymentUnit(XmlChallenge.EntityData entityData, int account)
	{
		Identifier identifier = unitManager.CreateUnit((Identifier.Type)entityData.type, account, entityData.mapIndex, entityData.id);
		if (identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		Ability ability = identifier.GetComponent<Ability>();
		if(ability == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		ability.Init();
		// InitActing runs only for units deployed for the player's own account.
		if (userManager.MyAccount == account) {
			ability.InitActing();
		}
		
		Skill skill = identifier.GetComponent<Skill>();
		if(skill != null) {
			skill.Init();
		}
		
		// Each deployed unit gets its own field label, keyed by its identifier Id; later updates
		// such as SetOpponentLeaderHealth use that key.
		gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
		gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
		gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.transform.position);
	}
	
	private void DeploymentItem(XmlChallenge.EntityData entityData, int account, Identifier.Team team)
	{
		Item item = itemManager.Create((Identifier.Type)entityData.type, entityData.mapIndex, team, entityData.id);
		if(item == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// Neutral items have no team, so the opposite-team mark is set only for player and
		// opponent items.
		if(team == Identifier.Team.None) {
			return;
		}

		Skill.SetInactiveOppositeItemTeamMark(item.gameObject, team);
	}

	public void DeploymentOpponentEntitys()
	{
		if (userManager == null || unitManager == null || gameWnd == null || itemManager == null) {
			return;
		}
		
		foreach (XmlChallenge.EntityData entityData in xml.opponentEntityDatas)
		{
			if(entityData.type < 143) {
				DeploymentUnit(entityData, userManager.OpponentAccount);
			}
			else {
				DeploymentItem(entityData, userManager.OpponentAccount, Identifier.Team.Opponent);
			}
		}
	}
	
	public void DeploymentNeutralityItems()
	{
		// Every entry in this list becomes an item with no team, whatever its type value is.
		foreach (XmlChallenge.EntityData entityData in xml.neutralityItemDatas)
		{
			DeploymentItem(entityData, userManager.OpponentAccount, Identifier.Team.None);
		}
	}
	
	public void SetOpponentLeaderHealth()
	{
		if(unitManager == null || gameWnd == null) {
			return;
		}
		
		// The opponent leader is looked up at the opponent team's leader cell, so it has to be
		// deployed there already.
		int mapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
		Identifier identifier = unitManager.MapIndex.Find(mapIndex);
		if(identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		Ability ability = unitManager.FindAbility(identifier.Id);
		if(ability == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		ability.MaxHealth = xml.opponentLeaderHealth;
		// AddHealth gets the gap to the new maximum: with a maximum of 30 and current health of 20
		// it adds 10, filling health up to the XML value. If current health is above the new
		// maximum, the gap passed is negative.
		ability.AddHealth(ability.MaxHealth - ability.CurrentHealth);
		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
	}
	
	public int GetMana()
	{
		return xml.myMana;
	}
	
	public int GetHard()
	{
		return xml.hard;
	}
	
	public int GetGold()
	{
		return xml.gold;
	}
	
	public int GetGem()
	{
		return xml.gem;
	}
	
	/// <summary>
	/// Returns the XML's own list of hand cards, typed as training card data.
	/// </summary>
	public List<XmlTraining.cardData> GetHandCardInfo()
	{
		return xml.myCardDatas;
	}
}
