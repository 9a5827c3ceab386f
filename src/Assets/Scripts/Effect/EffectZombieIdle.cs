/*
 * Loops every child particle system while the parent unit's animator stays idle. OnUpdate drives a
 * state machine. Setup finds the AnimatorUnit parent and the child particle systems, starts them
 * and begins timing. While idle lasts, the particles restart every 7 seconds. Leaving idle stops
 * and clears them, and returning to idle starts them again and resets the timer.
 */
using UnityEngine;

public class EffectZombieIdle : Effect {
	
	const float Length = 7.0f;
	
	enum State {
		ActionPrepare,
		ProcessChangeAnimation,
		ProcessStartAnimation,
	}
	
	float lapse;
	State state;

	ParticleSystem[] particles;
	AnimatorUnit animatorUnit;
	
	protected override void SetType(){
		type = Type.ZombieIdle;
	}
	
	protected override void SetArguments(){}
	
	protected override void OnCreate(){}
	
	protected override void OnUpdate(){
		if( state == State.ActionPrepare ){
			OnActionPrepare();
		}else if( state == State.ProcessChangeAnimation ){
			OnProcessChangeAnimation();
		}else if( state == State.ProcessStartAnimation ){
			OnProcessStartAnimation();
		}
	}
	
	void OnActionPrepare(){
		animatorUnit = GetComponentInParent<AnimatorUnit>();
		// Without a parent AnimatorUnit the state stays at setup, and this step is retried on the
		// next update.
		if( animatorUnit == null ){
			return;
		}
		
		particles = transform.GetComponentsInChildren<ParticleSystem>();
		// An empty array logs an error and, like a missing parent, leaves setup to be retried.
		if( particles.Length == 0 ){
			CLog.Instance.ErrorLog();
			return;
		}
		
		foreach( ParticleSystem particle in particles ){
			particle.Stop();
			particle.Play();
		}
		
		lapse = Time.time;
		state = State.ProcessChangeAnimation;
	}
	
	void OnProcessChangeAnimation(){
		if( animatorUnit == null ){
			return;
		}
		
		if( animatorUnit.IsAnimation(AnimatorUnit.State.Idle) ){
			if( Time.time-lapse < Length ){
				return;
			}
			
			foreach( ParticleSystem particle in particles ){
				particle.Stop();
				particle.Play();
			}
			
			lapse = Time.time;
		}else{
			foreach( ParticleSystem particle in particles ){
				particle.Stop();
				particle.Clear();
			}
			
			state = State.ProcessStartAnimation;
		}
	}
	
	void OnProcessStartAnimation(){
		if( !animatorUnit.IsAnimation(AnimatorUnit.State.Idle) ){
			return;
		}
		
		foreach( ParticleSystem particle in particles ){
			particle.Stop();
			particle.Play();
		}
		
		lapse = Time.time;
		
		state = State.ProcessChangeAnimation;
	}
}
