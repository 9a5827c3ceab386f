/*
 * Shows a match animation at the origin of argument 0, drawn above other content, then deactivates
 * itself when it finishes. Creation forces render queue 4000 on every MeshRenderer in its
 * hierarchy. Each update checks whether layer 0's current state has reached a normalizedTime of
 * 1.0, the end of its first loop, and then marks the effect dead.
 */
using UnityEngine;

public class UIEffectGameMatch : Effect {
	
	const int Overlay = 4000;
	
	Animator animator;
	Transform parentTransform;
	
	protected override void SetType(){
		type = Type.UIGameMatch;
	}
	
	protected override void SetArguments(){
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate(){
		if( parentTransform == null ){
			return;
		}
		
		transform.parent = parentTransform;
		transform.localPosition = Vector3.zero;
		
		animator = GetComponentInChildren<Animator>();
		if( animator == null ){
			CLog.Instance.ErrorLog();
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
		if( animator == null ){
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
