/*
 * Places a result box under the EffectManager object, at argument 0's world X, height 5.0 and Z
 * -0.5, turned 180 degrees about Y, and plays a sound when created.
 */
using UnityEngine;

public class UIEffectGameResultBox : Effect {
	
	const float positionY = 5.0f;
	
	protected Transform parentTransform;
	
	protected override void SetType(){
		type = Type.UIGameResultBox;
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
		transform.position = new Vector3(parentTransform.position.x,positionY,-0.5f);
		transform.localEulerAngles = Vector3.up*180.0f;
		
		SoundManager.Instance.Play(Sound.Type.PeltastSkillFire);
	}
}
