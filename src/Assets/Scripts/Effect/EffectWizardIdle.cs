/*
 * Replays a child particle system while the parent unit's animator is in its idle animation.
 * OnUpdate drives a three-step state machine. It first waits until an AnimatorUnit parent and a
 * child named Particle both exist, then waits for idle to begin and restarts the particles. While
 * idle lasts it restarts them once per cycle, and when idle ends it stops and clears them and goes
 * back to waiting for idle.
 */
using UnityEngine;

public class EffectWizardIdle : Effect {
	
	const float Length = 5.767f;
	const float startDelayTime = 4.0f;
	
	enum State {
		ActionPrepare,
		ProcessChangeAnimation,
		ProcessStartAnimation,
	}
	
	float lapse;
	State state;

	Transform particle;
	AnimatorUnit animatorUnit;
	
	protected override void SetType(){
		type = Type.WizardIdle;
	}
	
	protected override void SetArguments(){}
	
	protected override void OnCreate(){}
	
	protected override void OnUpdate(){
		if( state == State.ActionPrepare ){
			OnActionPrepare();
		}else if( state == State.ProcessStartAnimation ){
			OnProcessStartAnimation();
		}else if( state == State.ProcessChangeAnimation ){
			OnProcessChangeAnimation();
		}
	}
	
	void OnActionPrepare(){
		// A missing parent or child leaves the state at its first value, so the lookup is retried
		// on the next update.
		animatorUnit = GetComponentInParent<AnimatorUnit>();
		if( animatorUnit == null ){
			return;
		}
		
		particle = transform.FindChild("Particle");
		if( particle == null ){
			return;
		}
		
		lapse = Time.time;
		state = State.ProcessStartAnimation;
	}
	
	void OnProcessStartAnimation(){
		if( !animatorUnit.IsAnimation(AnimatorUnit.State.Idle) ){
			return;
		}
		
		// The start delay is cut by four frames' worth of time: at a deltaTime of 0.02 it is 4.0 -
		// 0.08 = 3.92.
		particle.GetComponent<ParticleSystem>().startDelay = startDelayTime - Time.deltaTime*startDelayTime;
		particle.GetComponent<ParticleSystem>().Stop();
		particle.GetComponent<ParticleSystem>().Clear();
		particle.GetComponent<ParticleSystem>().Play();
		
		lapse = Time.time;
		state = State.ProcessChangeAnimation;
	}
	
	void OnProcessChangeAnimation(){
		if( animatorUnit.IsAnimation(AnimatorUnit.State.Idle) ){
			// The same four-frame term is added here, so at a deltaTime of 0.02 the next restart
			// comes once 5.687 seconds have passed.
			if( Time.time-lapse+Time.deltaTime*startDelayTime < Length ){
				return;
			}
			
			particle.GetComponent<ParticleSystem>().startDelay = startDelayTime - Time.deltaTime*startDelayTime;
			particle.GetComponent<ParticleSystem>().Stop();
			particle.GetComponent<ParticleSystem>().Clear();
			particle.GetComponent<ParticleSystem>().Play();
			
			lapse = Time.time;
		}else{
			particle.GetComponent<ParticleSystem>().Stop();
			particle.GetComponent<ParticleSystem>().Clear();
			
			state = State.ProcessStartAnimation;
		}
	}
}
