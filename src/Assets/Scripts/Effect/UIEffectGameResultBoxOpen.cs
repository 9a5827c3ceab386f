/*
 * Shows an opened result box under the EffectManager object at argument 0's world X, height 5.0
 * and Z -2.0. It stays only while the window holding argument 0 is shown. Creation finds the
 * nearest UIPanel and Wnd at or above argument 0. Each update first deactivates the effect once
 * that Wnd is hidden, then sets every MeshRenderer material below it to the panel's starting
 * render queue.
 */
using UnityEngine;

public class UIEffectGameResultBoxOpen : Effect {
	
	const float positionY = 5.0f;
	
	UIPanel panel;
	Transform parentTransform;
	
	Wnd wnd;
	
	protected override void SetType(){
		type = Type.UIGameResultBoxOpen;
	}
	
	protected override void SetArguments(){
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate(){
		EffectManager effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if( effectManager == null ){
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		transform.parent = effectManager.transform;
		transform.position = new Vector3(parentTransform.position.x,positionY,-2.0f);
		
		panel = FindPanelByParent(parentTransform);
		if( panel == null ){
			CLog.Instance.ErrorLog(2);
			return;
		}
		
		wnd = FindWndByParent(parentTransform);
		if( wnd == null ){
			CLog.Instance.ErrorLog(3);
			return;
		}
	}
	
	/// <summary>
	/// Both finders check the given transform first and climb its parents until they find a match
	/// or reach the root, where they return null.
	/// </summary>
	UIPanel FindPanelByParent(Transform theTransform){
		if( theTransform == null )	return null;
		
		UIPanel _panel = theTransform.GetComponent<UIPanel>();
		if( _panel != null )	return _panel;
		
		return FindPanelByParent(theTransform.parent);
	}
	
	Wnd FindWndByParent(Transform theTransform){
		if( theTransform == null )	return null;
		
		Wnd wnd = theTransform.GetComponent<Wnd>();
		if( wnd != null )	return wnd;
		
		return FindWndByParent(theTransform.parent);
	}
	
	protected override void OnUpdate(){
		ProcessResult();
		ProcessRenderQueue();
	}
	
	void ProcessResult(){
		// With no window found, this step only logs each frame and the effect stays alive.
		if( wnd == null ){
			CLog.Instance.ErrorLog();
			return;
		}
		
		if( wnd.IsShow() ){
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
