/*
 * Parents a card effect to argument 0 with a fixed local offset and a 620 by 620 scale. Each
 * update copies the starting render queue of the nearest UIPanel above it onto its children's
 * MeshRenderer materials, so the effect draws in the panel's order.
 */
using UnityEngine;

public class UIEffectBookCard : Effect {
	
	UIPanel panel;
	Transform parentTransform;
	
	Vector3 localScale = new Vector3(620.0f,620.0f,0.0f);
	Vector3 position = new Vector3(-10.5f,12.52f,0.0f);
	
	protected override void SetType(){
		type = Type.UIBookCard;
	}
	
	protected override void SetArguments(){
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate(){
		transform.parent = parentTransform;
		transform.localPosition = position;
		transform.localScale = localScale;
		
		panel = FindPanelByParent(transform);
		if( panel == null ){
			CLog.Instance.ErrorLog(2);
			return;
		}
	}
	
	/// <summary>
	/// Walks up the parent chain, checking the given transform first, and returns null once it
	/// passes the root.
	/// </summary>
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
			// A child without a MeshRenderer ends the loop for this frame, so children after it
			// are not updated.
			if( meshRenderer == null ){
				return;
			}
			
			meshRenderer.material.renderQueue = panel.startingRenderQueue;
		}
	}
}
