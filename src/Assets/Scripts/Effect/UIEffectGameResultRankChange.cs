/*
 * Places a rank change effect under the EffectManager object at argument 0's world X, height 5.39
 * and Z 0, without the 180 degree turn that the medal effects use.
 */
using UnityEngine;

public class UIEffectGameResultRankChange : Effect {
	
	const float positionY = 5.39f;
	
	protected Transform parentTransform;
	
	protected override void SetType(){
		type = Type.UIGameResultRankChange;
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
		transform.position = new Vector3(parentTransform.position.x,positionY,0.0f);
	}
}
