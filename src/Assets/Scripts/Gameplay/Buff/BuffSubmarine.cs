/// <summary>
/// Submerges a unit. OnFire adds MoveDown to the unit's movement, and while the buff lasts the unit
/// cannot be chosen as a target or be hit by Skill_1. The first hit that IsEndAttacked accepts
/// takes the movement back. It also starts a state machine in OnUpdate, which waits for the Damaged
/// animation to start and then to finish, and then calls ClearLive. Clear removes the movement
/// bonus only if no hit has removed it already.
/// </summary>
public class BuffSubmarine : Buff
{
	private Ability ability;
	private AnimatorUnit animator;

	private enum ValueIndex
	{
		MoveDown,
	}

	private enum SubState
	{
		None,
		ProcessStartDamagedAnimation,
		ProcessEndDamagedAnimation,
		End,
	}
	
	private SubState subState;

	public BuffSubmarine()
	{
	}
	
	protected override void SetType()
	{
		type = Type.Submarine;
	}
	
	protected override void OnInit()
	{
		ability = GetComponent<Ability>();
		if(ability == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		animator = GetComponent<AnimatorUnit>();
		if(animator == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		// Collide reports every collision as damaged without firing back; this is set once, at
		// init.
		collideType = CollideType.DamagedNotFireBack;
	}
	
	protected override void SetArguments()
	{
	}
	
	public override CollideType Collide(int idAttacker, int damage, int fireBackCount, Weapon.Kind kind)
	{
		if(IsEndAttacked(idAttacker, damage, fireBackCount, kind) == false) {
			return collideType;
		}
		
		AddMove(-GetValue((int)ValueIndex.MoveDown));
		subState = SubState.ProcessStartDamagedAnimation;

		return collideType;
	}
	
	private void AddMove(int value)
	{
		if (ability == null) {
			return;
		}
		
		ability.AddMove(value);
	}
	
	public override string GetExplanation()
	{
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffSubmarine_GetExplanation));
	}
	
	protected override void OnFire()
	{
		AddMove(GetValue((int)ValueIndex.MoveDown));
	}
	
	protected override void OnUpdate()
	{
		if(subState == SubState.ProcessStartDamagedAnimation) {
			OnProcessStartDamagedAnimation();
		}
		else if(subState == SubState.ProcessEndDamagedAnimation) {
			OnProcessEndDamagedAnimation();
		}
	}
	
	private void OnProcessStartDamagedAnimation()
	{
		if(animator == null) {
			return;
		}
		
		// Waiting first for Damaged to start stops the end check from passing before the animation
		// has begun.
		if(animator.IsAnimation(AnimatorUnit.State.Damaged) == false) {
			return;
		}
		
		subState = SubState.ProcessEndDamagedAnimation;
	}
	
	private void OnProcessEndDamagedAnimation()
	{
		if (animator == null) {
			return;
		}
		
		if (animator.IsAnimation(AnimatorUnit.State.Damaged) == true) {
			return;
		}
		
		ClearLive();
		subState = SubState.End;
	}
	
	public override bool IsCanAttacked(SelectType selectType)
	{
		if(selectType == SelectType.Skill_1) {
			return false;
		}
		
		return true;
	}
	
	public override void Clear()
	{
		if(gameObject.activeInHierarchy == false) {
			return;
		}
		
		// None means no hit has removed the bonus yet; in the other states it is already gone, so
		// subtracting it here would remove MoveDown twice.
		if (subState == SubState.None) {
			AddMove(-GetValue((int)ValueIndex.MoveDown));
		}
		
		OnEvent();
	}
	
	public override bool IsCanSelectTarget()
	{
		return false;
	}
}
