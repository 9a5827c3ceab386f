/*
 * Ends a damage action by deciding whether to ask the server to resync the unit, then reporting
 * completion to the owner. The first Act after Entering sends ClientSyncUnit only when this is the
 * last hit, damage text is on, and no opposing move item sits at the unit's map index. Every other
 * outcome just completes, and Reason then calls owner.Finished.
 */
using UnityEngine;

public class DamageActionFinishState : State<DamageActionStateID, DamageAction, DamageActionStateManager>
{
	public enum SubState
	{
		ActionSend,
		Complete = 100
	}

	private SubState subState;

	private SendActionManager sendActionManager;
	private Identifier identifier;
	private ItemManager itemManager;

	public DamageActionFinishState()
	{
	}

	public override void Init()
	{
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if(sendActionManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		identifier = owner.GetComponent<Identifier>();
		if(identifier == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
		if(itemManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}

	public override void Entering()
	{
		subState = SubState.ActionSend;
	}

	public override void SetArguments(System.Collections.ArrayList theValues)
	{
	}
	
	protected override void Reason()
	{
		if(subState == SubState.Complete){
			owner.Finished();
		}
		else{
			ErrorLogReasonSubState((int)subState);
		}
	}

	protected override void Act()
	{
		if(subState == SubState.ActionSend){
			OnActionSend();
		}
		else{
			ErrorLogActSubState((int)subState);
		}
	}

	private void OnActionSend()
	{
		// With a missing dependency the sub-state stays at ActionSend, so the send is tried again
		// on the next Act and Finished is not called.
		if(sendActionManager == null || identifier == null || itemManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		if(manager.IsLastAttack() == false){ // 연속공격 하지 않았을 때만 send
			subState = SubState.Complete;
			return;
		}
		if(manager.DamageText == false){ // DamageText off 일 때는 send 하지 않는다.
			subState = SubState.Complete;
			return;
		}
		if(IsExistMoveItem(identifier.MapIndex, identifier.TheTeam) == true){ // 서버 정책 (하이힐) move item 일 때 sync 받지 않는다. 
			subState = SubState.Complete;
			return;
		}

		// Arguments are queued in order, id then map index, before Do sends the packet.
		sendActionManager.AddArgument(identifier.Id);
		sendActionManager.AddArgument(identifier.MapIndex);
		sendActionManager.Do(ClientPacketID.ClientSyncUnit);
		subState = SubState.Complete;
	}

	/// <summary>
	/// Returns true only when an item is found at the map index, belongs to a team other than the
	/// given one, and its Item reports IsMoveItem; an empty index or same-team item gives false.
	/// </summary>
	private bool IsExistMoveItem(int mapIndex, Identifier.Team theTeam)
	{
		if(itemManager == null){
			return false;
		}
		Identifier identifier = itemManager.FindIdentifier(mapIndex);
		if(identifier == null){
			return false;
		}
		if(theTeam == identifier.TheTeam){
			return false;
		}
		Item item = identifier.GetComponent<Item>();
		if(item == null){
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}
		return item.IsMoveItem();
	}
}
