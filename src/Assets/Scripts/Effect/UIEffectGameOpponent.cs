/*
 * Attaches an opponent effect to argument 0 with a fixed local offset, a 580 by 620 scale and the
 * parent's world rotation. Each update gives its children's MeshRenderer materials the starting
 * render queue of the nearest UIPanel at or above it.
 */
using UnityEngine;

public class UIEffectGameOpponent : Effect {
	
	UIPanel panel;
	Transform parentTransform;
	
	Vector3 localPosition = new Vector3(5.0f,0.0f,0.0f);
	Vector3 localScale = new Vector3(580.0f,620.0f,0.0f);
	
	protected override void SetType(){
		type = Type.UIGameOpponent;
	}
	
	protected override void SetArguments(){
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate(){
		if( parentTransform == null ){
			return;
		}
		
		transform.parent = parentTransform;
		transform.localPosition = localPosition;
		transform.localScale = localScale;
		// The world rotation is copied after parenting, so the effect ends up with no rotation
		// relative to argument 0.
		transform.eulerAngles = parentTransform.eulerAngles;
		
		panel = FindPanelByParent(transform);
		if( panel == null ){
			CLog.Instance.ErrorLog(1);
			return;
		}
	}
	
	UIPanel FindPanelByParent(Transform theTransform){
		if( theTransform == null )	return null;
		
		UIPanel _panel = theTransform.GetComponent<UIPanel>();
		if( _panel != null )	return _panel;
		
		return FindPanelByParent(theTransform.parent);
	}
	
	protected override void OnUpdate(){
		if( panel == null ){
			return;
		}
		
		foreach( Transform child in transform ){
			MeshRenderer meshRenderer = child.GetComponent<MeshRenderer>();
			if( meshRenderer == null ){
				return;
			}
			
			meshRenderer.material.renderQueue = panel.startingRenderQueue;
		}
	}
}
