/*
 * Attaches a clock effect to the SpriteTimeClock child of argument 0 at a fixed local offset. Each
 * update matches its children's render queue to the UIPanel on argument 0 itself.
 */
using UnityEngine;

public class UIEffectGameCountTime : Effect {
	
	UIPanel panel;
	Transform parentTransform;
	
	string GameObjectName = "SpriteTimeClock";
	Vector3 localPosition = new Vector3(-2.0f,-11.0f,0.0f);
	
	protected override void SetType(){
		type = Type.UIGameCountTime;
	}
	
	protected override void SetArguments(){
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate(){
		// A null argument returns quietly and leaves panel unset, so OnUpdate does nothing.
		if( parentTransform == null ){
			return;
		}
		
		// The panel must be on argument 0 itself; no search of its parents is made here.
		panel = parentTransform.GetComponent<UIPanel>();
		if( panel == null ){
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		Transform child = parentTransform.FindChild(GameObjectName);
		if( child == null ){
			CLog.Instance.ErrorLog(2);
			return;
		}
		
		transform.parent = child;
		transform.localPosition = localPosition;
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
