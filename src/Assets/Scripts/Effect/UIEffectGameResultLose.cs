/*
 * Shows the lose result and keeps it only while the entity level window is shown. Creation walks
 * from TopWnd to the game window, then through its result window to the EntityLevel child. It
 * places the effect under the EffectManager object at (0, 6.02, 0), and argument 0 must carry the
 * UIPanel itself. Each update deactivates the effect once that window is hidden, then sets every
 * MeshRenderer material below it to the panel's starting render queue.
 */
using UnityEngine;

public class UIEffectGameResultLose : Effect {
	
	UIPanel panel;
	Transform parentTransform;
	
	EntityLevelWnd entityLevelWnd;
	
	protected override void SetType(){
		type = Type.UIGameResultLose;
	}
	
	protected override void SetArguments(){
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate(){
		// Each lookup failure logs its own code, from 1 to 4, and stops creation, leaving the
		// later fields unset.
		TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
		if( topWnd == null ){
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		GameWnd gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if( gameWnd == null ){
			CLog.Instance.ErrorLog(2);
			return;
		}
		
		entityLevelWnd = gameWnd.TheResultWnd.FindChild(WndType.EntityLevel) as EntityLevelWnd;
		if( entityLevelWnd == null ){
			CLog.Instance.ErrorLog(3);
			return;
		}
		
		EffectManager effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if( effectManager == null ){
			CLog.Instance.ErrorLog(4);
			return;
		}
		
		transform.parent = effectManager.transform;
		transform.position = new Vector3(0.0f,6.02f);
		
		panel = parentTransform.GetComponent<UIPanel>();
		if( panel == null ){
			CLog.Instance.ErrorLog(5);
			return;
		}
	}
	
	protected override void OnUpdate(){
		ProcessResult();
		ProcessRenderQueue();
	}
	
	void ProcessResult(){
		if( entityLevelWnd == null ){
			CLog.Instance.ErrorLog();
			return;
		}
		
		if( entityLevelWnd.IsShow() ){
			return;
		}
		
		alive = false;
		
		if( gameObject != null ){
			gameObject.SetActive(false);
		}
	}
	
	void ProcessRenderQueue(){
		if( panel == null ){
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
		if( meshRenderers == null ){
			return;
		}
		
		foreach( MeshRenderer meshRenderer in meshRenderers ){
			meshRenderer.material.renderQueue = panel.startingRenderQueue;
		}
	}
}
