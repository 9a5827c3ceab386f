/*
 * Attaches a selection effect at the origin of argument 0, scaled to 710 on each axis. Each update
 * gives its children's MeshRenderer materials the starting render queue of the UIPanel found above
 * it.
 */
using UnityEngine;

public class UIEffectGameChangeCardSelected : Effect {
	
	const float StretchScale = 710.0f;
	
	UIPanel panel;
	Transform parentTransform;
	
	protected override void SetType(){
		type = Type.UIGameChangeCardSelected;
	}
	
	protected override void SetArguments(){
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate(){
		transform.parent = parentTransform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one*StretchScale;
		
		panel = GetComponentInParent<UIPanel>();
		if( panel == null ){
			CLog.Instance.ErrorLog();
			return;
		}
	}
	
	protected override void OnUpdate(){
		if( panel == null ){
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		// A child without a MeshRenderer logs error code 2 and stops the loop for this frame.
		foreach( Transform child in transform ){
			MeshRenderer meshRenderer = child.GetComponent<MeshRenderer>();
			if( meshRenderer == null ){
				CLog.Instance.ErrorLog(2);
				return;
			}
			
			meshRenderer.material.renderQueue = panel.startingRenderQueue;
		}
	}
}
