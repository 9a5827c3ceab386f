/*
 * Plays one unit's skill hop on the battle map, frame by frame. Init caches the unit's Animator
 * and AnimatorUnit along with the scene managers. Do picks the target tile, starts the chosen clip
 * and arms the state machine, and OnUpdate must then be called every frame. Each update moves the
 * unit toward the tile, turns it to face the tile, and steps an animation sub-state: it waits for
 * the clip to start, fires the effect and weapon once at 35 % of the clip, then waits for the clip
 * to end. The run ends only when movement, rotation and animation have all finished.
 */
using UnityEngine;

/// <summary>
/// 무버 - [HopperMover].
/// </summary>
public class HopperMover
{
	/// <summary>
	/// Used as world units per second by MoveTowards and as degrees per second by RotateTowards; at
	/// 60 fps one frame moves 0.1 units and turns 0.1 degrees.
	/// </summary>
	private const float Speed = 6f; // 에니메이션 이동속도.
	/// <summary>
	/// Normalized clip time at which the effect and weapon fire: 0.35 is 35 % through the first
	/// loop of the current clip.
	/// </summary>
	private const float WaitAnimation = 0.35f; // 기다리는 에니메이션.

	/// <summary>
	/// Chosen by the caller of Do. JumpStart and Jumping both play Extra01 and can fire; JumpEnd
	/// plays Extra02, for which CreateEffect and WeaponFire return without acting.
	/// </summary>
	public enum AnimationType
	{
		JumpStart = 0,
		Jumping,
		JumpEnd
	}
	private enum State
	{
		ProcessMove = 0,
		End
	}
	private enum StateAnimation
	{
		ProcessAnimationStart = 0,
		ProcessAnimationFire,
		ProcessAnimationEnd,
		EndAnimation
	}
	/// <summary>
	/// Each flag is cleared by its own step when that step completes, and OnProcessAnimationAndMove
	/// ends the run once all three are false.
	/// </summary>
	private bool move = false; // 움직임?
	private bool rotation = false; // 회전?
	private bool animation = false; // 에니메이션?
	private Animator animator = null;
	private AnimatorUnit animatorUnit = null;
	private WeaponManager weaponManager = null;
	private PlayLogger playLogger = null;
	private EffectManager effectManager = null;
	private MapManager mapManager = null;
	private UnitManager unitManager = null;
	/// <summary>
	/// Selects the explosion weapon in WeaponFire: 0 to 3 map to SkillExplosion01 to
	/// SkillExplosion04.
	/// </summary>
	private int index = -1;
	/// <summary>
	/// Target tile, 0 to 35 as checked in Do; used for the destination position, the facing
	/// direction, the effect parent and the weapon target.
	/// </summary>
	private int mapIndex = -1;
	/// <summary>
	/// Its ToString name is compared with the Animator's current state name, so these enum names
	/// must match the Animator state names.
	/// </summary>
	private AnimatorUnit.State animatorUnitState = AnimatorUnit.State.Extra01;
	private HopperMover.State state = State.End;
	private HopperMover.StateAnimation stateAnimation = StateAnimation.EndAnimation;

	public HopperMover()
	{

	}
	// 초기화.
	public void Init(Transform theTransform)
	{
		// Each missing dependency logs its own code and returns, which leaves the later fields
		// null; the other methods null-check these fields before using them.
		if (theTransform == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
		//----
		// 혹시 무브먼트 객체가 따로 생성되어있을지 모르니, 찾아보자.
		animator = theTransform.GetComponentInChildren<Animator>();
		if (animator == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
		//----
		animatorUnit = theTransform.GetComponent<AnimatorUnit>();
		if (animatorUnit == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
		//----
		weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if (weaponManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }
		//----
		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }
		//----
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }
		//----
		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (mapManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(7); return; }
		//----
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(8); return; }
	}
	// 시작.
	public void Do(int theMapIndex, HopperMover.AnimationType animationType, int theIndex)
	{
		// 1. 맵 인덱스가 유효하지 않으면 END.
		if (theMapIndex < 0 || theMapIndex >= 36) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			state = State.End;
			return;
		}

		// 2. 애니메이션, 움직임 클래스 객체가 없으면 END.
		if (animator == null || animatorUnit == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			state = State.End;
			return;
		}

		// 3. 초기화 상태로 진입.
		mapIndex = theMapIndex;
		index = theIndex;
		//----
		if (animationType == AnimationType.JumpStart) {
			animatorUnitState = AnimatorUnit.State.Extra01;
			animatorUnit.PlayAnimation(animatorUnitState);
		}
		else if (animationType == AnimationType.Jumping) {
			// Jumping restarts the Extra01 state on layer 0 at normalized time 0, calling the
			// Animator directly instead of AnimatorUnit.PlayAnimation.
			animatorUnitState = AnimatorUnit.State.Extra01;
			// 이건 스킬이 발동중임으로 에니모드에 Extra01로 되어있다. 그걸 자동으로 에니메이션 해주는것. (ContinuePlayAnimation과 다른점....)
			animator.Play("Extra01", 0, 0.0f);
		}
		else if (animationType == AnimationType.JumpEnd) {
			animatorUnitState = AnimatorUnit.State.Extra02;
			animatorUnit.PlayAnimation(animatorUnitState);
		}
		//----
		move = true; rotation = true; animation = true;
		// Setting all three flags and resetting the sub-state means a second Do restarts the whole
		// sequence, including another weapon fire.
		state = State.ProcessMove;
		stateAnimation = StateAnimation.ProcessAnimationStart;
	}
	// 업데이트.
	public bool OnUpdate()
	{
		// 1. END 라면 변화없음.
		if (state == State.End) { return false; }
		//----
		// 2. 움직임과 애니메이션 처리하기.
		if (state == State.ProcessMove) {
			// OnUpdate still returns true on the frame that sets End, and returns false only from
			// the next call onward.
			OnProcessAnimationAndMove();
		}
		//----
		return true;
	}
	/// <summary>
	/// All three steps run every frame so they advance together; Rotating reads the position that
	/// Moving has just set.
	/// </summary>
	private void OnProcessAnimationAndMove()
	{
		// 1. 움직임.
		Moving();
		// 2. 회전.
		Rotating();
		// 3. 애니메이션.
		Animating();
		//----
		if (move || rotation || animation) { return; }
		state = State.End;
	}
	private void Moving()
	{
		if (animatorUnit == null) { return; }
		if (!move) { return; }
		//----
		Vector3 to = MapManager.GetPosition(mapIndex);
		// The step is Time.deltaTime * Speed long, and MoveTowards caps it so it never passes the
		// target.
		Vector3 position = Vector3.MoveTowards(animatorUnit.transform.position, to, Time.deltaTime * Speed);
		if (!MonoSingleton<UtilManager>.Instance.IsEqual(position, to)) {
			animatorUnit.transform.position = position;
			move = true;
		}
		else {
			// Once UtilManager.IsEqual reports a match, the unit snaps to the exact target so
			// later frames do not move it by a leftover difference.
			animatorUnit.transform.position = to;
			move = false;
		}
	}
	private void Rotating()
	{
		if (animatorUnit == null) { return; }
		if (!this.rotation) { return; }
		//----
		Vector3 to = MapManager.GetPosition(mapIndex);
		Vector3 direction = to - animatorUnit.transform.position;
		// After Moving reaches the tile the direction becomes zero, and LookRotation cannot be
		// built from it, so rotation is marked done at whatever facing the unit has then.
		if (direction == Vector3.zero) { this.rotation = false; return; }
		Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up);
		Quaternion rotation = Quaternion.RotateTowards(animatorUnit.transform.rotation, lookRotation, Time.deltaTime * Speed);
		// Unity's quaternion comparison is approximate, so this branch ends once a step no longer
		// changes the rotation noticeably, and the unit then snaps to the exact look rotation.
		if (rotation != animatorUnit.transform.rotation) {
			animatorUnit.transform.rotation = rotation;
			this.rotation = true;
		}
		else {
			animatorUnit.transform.rotation = lookRotation;
			this.rotation = false;
		}
	}
	/// <summary>
	/// Only one sub-state runs per frame, so Start, Fire and End each take at least one frame;
	/// EndAnimation does nothing.
	/// </summary>
	private void Animating()
	{
		if (stateAnimation == StateAnimation.ProcessAnimationStart) {
			OnProcessAnimationStart();
		}
		else if (stateAnimation == StateAnimation.ProcessAnimationFire) {
			OnProcessAnimationFire();
		}
		else if (stateAnimation == StateAnimation.ProcessAnimationEnd) {
			OnProcessAnimationEnd();
		}
	}
	private void OnProcessAnimationStart()
	{
		if (animator == null) { return; }
		// Waits until layer 0 has actually entered the requested state, so the normalizedTime
		// checks that follow are not read from the previous clip.
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animatorUnitState.ToString())) { return; }
		stateAnimation = StateAnimation.ProcessAnimationFire;
	}
	private void OnProcessAnimationFire()
	{
		if (animator == null) { return; }
		// Example: with a 1 s clip, the fire happens on the first frame at or after 0.35 s.
		if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < WaitAnimation) {
			return;
		}
		//----
		// 스킬 이펙트.
		CreateEffect();
		// 사격.
		WeaponFire();
		//----
		stateAnimation = StateAnimation.ProcessAnimationEnd;
	}
	private void OnProcessAnimationEnd()
	{
		if (animator == null) { return; }
		// normalizedTime reaches 1.0 at the end of the first loop, and a looping clip keeps
		// counting past 1, so this check passes in either case.
		if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) { return; }
		animation = false;
		stateAnimation = StateAnimation.EndAnimation;
	}
	private void CreateEffect()
	{
		// The effect is parented to the Identifier that MapManager holds for the target tile.
		if (effectManager == null || mapManager == null) { return; }
		//----
		if (animatorUnitState == AnimatorUnit.State.Extra02) { return; }
		//----
		Identifier identifier = mapManager.FindIdentifier(mapIndex);
		if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		//----
		effectManager.Create(Effect.Type.HopperSkill, identifier.transform);
	}
	private void WeaponFire()
	{
		if (unitManager == null || weaponManager == null || animatorUnit == null || playLogger == null) { return; }
		if (animatorUnitState == AnimatorUnit.State.Extra02) { return; }
		//----
		Identifier start = animatorUnit.GetComponent<Identifier>();
		if (start == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
		//----
		Identifier finish = unitManager.MapIndex.Find(mapIndex);
		// The target is whatever unit UnitManager has on the target tile; an empty tile logs code
		// 2 and nothing fires.
		if (finish == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
		//----
		Weapon.Kind kind = Weapon.Kind.None;
		// Any index outside 0 to 3 logs and returns before firing, so no attack is logged either.
		if (index == 0) {
			kind = Weapon.Kind.SkillExplosion01;
		}
		else if (index == 1) {
			kind = Weapon.Kind.SkillExplosion02;
		}
		else if (index == 2) {
			kind = Weapon.Kind.SkillExplosion03;
		}
		else if (index == 3) {
			kind = Weapon.Kind.SkillExplosion04;
		}
		else {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		//----
		WeaponManager.ReturnValue weaponReturnValue = weaponManager.Fire(start, finish, kind, int.MaxValue, null, WeaponManager.FireState.Immediate);
		//----
		playLogger.LogAttack(start, weaponReturnValue.damage);
	}
}
