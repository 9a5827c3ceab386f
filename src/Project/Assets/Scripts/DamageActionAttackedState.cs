/*
 * Applies one incoming hit to the owning unit and hands off to the next damage-action state.
 * Entering resets to a condition check, each Act call advances one sub-state, and Reason turns a
 * Complete sub-state into a state change. The check asks the buff manager whether a buff absorbs
 * the hit. If it does, a zero-damage label is shown and the collide type goes to the Buff state.
 * Otherwise the camera, text, effects, sounds and health loss are applied, and the collide type
 * goes to the Motion state.
 */
using System;

public class DamageActionAttackedState : State<DamageActionStateID, DamageAction, DamageActionStateManager>
{
	private enum DamageType
	{
		Normal, Strong
	}

	private const float DefaultShakeValue = 0.1f;
	private const float MAXShakeValue = 0.5f;
	private const float MINShakeValue = 0.2f;

	private enum SubState
	{
		ActionCheckCondition, ActionBuff, ActionAttacked,
		/// <summary>
		/// Complete values start at 100, apart from the action values, and Reason handles only
		/// these three.
		/// </summary>
		CompleteBuff = 100, CompleteMotion, CompleteFinish
	}

	private int damage;
	private float shakeValue;
	private Buff.CollideType collideType;
	private bool damageText = true;
	private Weapon.Kind weaponKind;
	private Weapon.Type weaponType;
	private Effect.Type effectType;
	private Sound.Type soundType;
	
	private SubState subState;

	private Ability ability;
	private BuffManager buffManager;
	private EffectManager effectManager;
	private PlayLogger playLogger;

	public DamageActionAttackedState()
	{
	}

	public override void Init()
	{
		// Each missing dependency logs its own code and stops Init, so later lookups are skipped
		// and stay null; the action methods test for null again before use.
		ability = owner.GetComponent<Ability>();
		if(ability == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if(buffManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if(playLogger == null){
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	public override void Entering()
	{
		subState = SubState.ActionCheckCondition;
	}

	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		// Arguments are read by position: damage, effect type, weapon kind, weapon type,
		// damage-text flag, sound type. Unboxing needs each boxed value to be exactly that type,
		// or the cast throws.
		damage = (int)theValues[0];
		effectType = (Effect.Type)theValues[1];
		weaponKind = (Weapon.Kind)theValues[2];
		weaponType = (Weapon.Type)theValues[3];
		damageText = (bool)theValues[4];
		soundType = (Sound.Type)theValues[5];
	}

	protected override void Reason()
	{
		if(subState == SubState.CompleteBuff){
			// Queued before ChangeState; the Buff and Motion states read the collide type as their
			// first argument.
			manager.AddArgument(collideType);
			manager.ChangeState(DamageActionStateID.Buff);
		}      
		else if(subState == SubState.CompleteMotion){
			manager.AddArgument(collideType);
			manager.ChangeState(DamageActionStateID.Motion);
		}
		else if(subState == SubState.CompleteFinish){
			manager.ChangeState(DamageActionStateID.Finish);
		}
		else{
			ErrorLogReasonSubState((int)subState);
		}
	}

	protected override void Act()
	{
		if(subState == SubState.ActionCheckCondition){
			OnActionCheckCondition();
		}       
		else if(subState == SubState.ActionBuff){
			OnActionBuff();
		}
		else if(subState == SubState.ActionAttacked){
			OnActionAttacked();
		}
	}

	private void OnActionCheckCondition()
	{
		// Without the buff manager the sub-state is left unchanged, so the check runs again on the
		// next Act.
		if(buffManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// These weapon types skip Collide entirely, so no buff can absorb the hit and collideType
		// is not refreshed.
		if(weaponType == Weapon.Type.IgnoreBuffDamageText || weaponType == Weapon.Type.IgnoreBuffNotDamageText){
			subState = SubState.ActionAttacked;
			return;
		}
		
		// Collide receives the defender, the attacker, the damage, the fire-back count and the
		// weapon kind; Buff.IsNotDamaged on its result decides whether the hit is absorbed.
		collideType = buffManager.Collide(owner.Id, owner.IdAttacker, damage, owner.FireBackCount, weaponKind);
		if(Buff.IsNotDamaged(collideType)){
			subState = SubState.ActionBuff;
		}
		else{
			subState = SubState.ActionAttacked;
		}
	}

	private void OnActionBuff()
	{
		if(playLogger == null){
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		SetDamagedText(0);
		playLogger.LogBuffCollide(owner.gameObject);
		subState = SubState.CompleteBuff;
	}

	private void SetDamagedText(int theDamage)
	{
		if(damageText == false){ // 데미지 폰트 설정
			return;
		}
		// No label while IsLastAttack is false, which happens only for a Normal01..Normal10 weapon
		// kind with FireBackCount at int.MaxValue.
		if(manager.IsLastAttack() == false){
			return;
		}
		owner.TheGameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelDamage, owner.transform.position, theDamage, string.Empty);
	}

	private void OnActionAttacked()
	{
		// Any missing dependency skips all damage and goes straight to Finish.
		if(effectManager == null || ability == null || playLogger == null){
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFinish;
			return;
		}
		// ShakeCamera runs before AddHealth, so it still sees the pre-hit health when judging
		// whether this hit kills a leader.
		ShakeCamera(damage);
		SetDamagedText(damage);
		effectManager.Create(effectType, owner.transform);
		DamagedEffect();
		SetBeHitSound(damage);
		// The sound type from the arguments plays in addition to the hit sound chosen by damage
		// size.
		MonoSingleton<SoundManager>.Instance.Play(soundType);
		ability.AddHealth(-damage);
		// Runs after AddHealth so the field label shows the reduced health.
		SetUnitLabel();
		playLogger.LogDamaged(owner.gameObject, damage);
		subState = SubState.CompleteMotion;
	}

	private void ShakeCamera(int theDamage)
	{
		CameraShake cameraShake = UnityEngine.Camera.main.GetComponent<CameraShake>();
		if(cameraShake == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		Identifier identifier = owner.GetComponent<Identifier>();
		if(identifier == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}	
		// Shake scales at 0.1 per damage point and is then clamped to 0.2..0.5: damage 1 gives
		// 0.1, raised to 0.2; damage 3 gives 0.3; damage 8 gives 0.8, cut to 0.5.
		shakeValue = DefaultShakeValue * theDamage;
		// A lethal hit on a leader (health 3, damage 3, leaving 0) plays the leader death effects
		// and camera instead of any shake.
		if(identifier.IsLeader() == true && ability.CurrentHealth - theDamage <= 0){
			// 리더 죽음
			effectManager.Create(Effect.Type.LeaderManBeginnerDead, owner.transform);
			effectManager.Create(Effect.Type.UIGameLeaderDead, effectManager.transform); 
			
			// 리더카메라
			SetLeaderCamera(identifier);
		}
		else{
			if(shakeValue > MAXShakeValue){
				shakeValue = MAXShakeValue;
			}
			else if(shakeValue < MINShakeValue){
				shakeValue = MINShakeValue;
			}
			cameraShake.SetShake(shakeValue);          
		}
	}

	private void SetLeaderCamera(Identifier identifier)
	{
		if(identifier == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		AnimatorMainCamera mainCamera = UnityEngine.Camera.main.GetComponent<AnimatorMainCamera>();
		if(mainCamera == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		UserManager userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		// The camera animation depends on whether the fallen leader belongs to the local user's
		// account.
		if(identifier.Account != userManager.MyAccount){
			mainCamera.PlayAnimation(AnimatorMainCamera.State.LeaderDead01);
		}
		else{
			mainCamera.PlayAnimation(AnimatorMainCamera.State.LeaderDead02);
		}
		mainCamera.transform.position = new UnityEngine.Vector3(-6.89f, 13.99f, -6.89f);
		mainCamera.transform.eulerAngles = new UnityEngine.Vector3(47.6273f, 45, 0f);
	}
	
	private void DamagedEffect()
	{
		if(effectManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		Identifier identifier = owner.GetComponent<Identifier>();
		if(identifier == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		// This local effectType hides the field of the same name; it plays the unit's own damaged
		// effect after the effect passed in the arguments.
		Effect.Type effectType = identifier.GetDamagedEffect();
		effectManager.Create(effectType, owner.transform);
	}

	private void SetBeHitSound(int theDamage)
	{
		// Damage below 5 plays the normal hit sound and 5 or more the big-hit sound, so 4 gives
		// normal and 5 gives big.
		if(theDamage < 5){
			MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundBeHit());
		}
		else{
			MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundBeBigHit());
		}
	}

	private void SetUnitLabel()
	{
		// A missing window, field unit window or ability logs and skips the label; otherwise the
		// label gets the unit's current attack and health.
		if(owner.TheGameWnd == null || owner.TheGameWnd.TheFieldUnitWnd == null || ability == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		Identifier identifier = owner.GetComponent<Identifier>();
		if(identifier == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		owner.TheGameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
	}
}
