/*
 * Smaller form of the tier up effect: scale 0.6, shifted 0.005 left in world X, with its particle
 * render queue helper re-initialised and rescaled to match.
 */
using UnityEngine;

public class UIEffectGameResultTierDown : UIEffectGameResultTierUp {
	
	protected override void SetType(){
		type = Type.UIGameResultTierDown;
	}
	
	protected override void OnCreate(){
		// Assigned before base.OnCreate runs, so any use of StretchScale in that call sees 0.6.
		StretchScale = 0.6f;
		
		base.OnCreate();
		
		UIParticleRenderQueueChange uiParticleRenderQueueChange = GetComponentInChildren<UIParticleRenderQueueChange>();
		if( uiParticleRenderQueueChange == null ){
			CLog.Instance.ErrorLog();
			return;
		}
		
		transform.position = transform.position - Vector3.right*0.005f;
		uiParticleRenderQueueChange.OnInit(null);
		uiParticleRenderQueueChange.SetScale(Vector3.one*StretchScale);
	}
}
