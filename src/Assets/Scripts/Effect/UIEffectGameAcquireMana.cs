/*
 * Plays a mana pickup animation under argument 0, draws it on top, and finishes in two steps.
 * Creation parents it at the argument's origin, finds a UISprite above it and an Animator below
 * it, and forces render queue 4000 on every MeshRenderer in its hierarchy. Updates first wait
 * until the animation is a quarter through, then enable the sprite and play the pickup sound. They
 * then wait for the animation's end to mark the effect dead and deactivate it.
 */
using UnityEngine;

public class UIEffectGameAcquireMana : Effect {
	
	const float ShowMana = 0.25f;
	const int Overlay = 4000;
	
	enum State {
		ProcessAnimation,
		ProcessAnimationEnd,
	}
	
	UISprite sprite;
	Animator animator;
	State state;
	Transform parentTransform;
	
	protected override void SetType(){
		type = Type.UIGameAcquireMana;
	}
	
	protected override void SetArguments(){
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate(){
		transform.parent = parentTransform;
		transform.localPosition = Vector3.zero;
		
		sprite = GetComponentInParent<UISprite>();
		if( sprite == null ){
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		animator = GetComponentInChildren<Animator>();
		if( animator == null ){
			CLog.Instance.ErrorLog(2);
			return;
		}
		
		SetRenderQueue(transform);
	}
	
	void SetRenderQueue(Transform theTransform){
		MeshRenderer meshRenderer = theTransform.GetComponent<MeshRenderer>();
		if( meshRenderer != null ){
			meshRenderer.material.renderQueue = Overlay;
		}
		
		foreach( Transform child in theTransform ){
			SetRenderQueue(child);
		}
	}
	
	protected override void OnUpdate(){
		if( state == State.ProcessAnimation ){
			OnProcessAnimation();
		}else if( state == State.ProcessAnimationEnd ){
			OnProcessAnimationEnd();
		}
	}
	
	void OnProcessAnimation(){
		if( animator == null || sprite == null ){
			CLog.Instance.ErrorLog();
			return;
		}
		
		// A normalizedTime of 0.25 is a quarter of the way through the first loop of layer 0's
		// current state.
		if( animator.GetCurrentAnimatorStateInfo(0).normalizedTime < ShowMana ){
			return;
		}
		
		sprite.enabled = true;
		SoundManager.Instance.Play(Sound.Type.GameAcquireMana);
		
		state = State.ProcessAnimationEnd;
	}
	
	void OnProcessAnimationEnd(){
		if( animator == null ){
			CLog.Instance.ErrorLog();
			return;
		}
		
		if( animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f ){
			return;
		}
		
		alive = false;
		
		if( gameObject != null ){
			gameObject.SetActive(false);
		}
	}
}
