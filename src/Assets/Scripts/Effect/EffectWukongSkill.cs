/*
 * Timed effect of length 1.83 that copies the parent's position and rotation when created and
 * starts its timer at that moment.
 */
using UnityEngine;

public class EffectWukongSkill : EffectTime {
	
	protected override void SetType(){
		type = Type.WukongSkill;
	}
	
	protected override void OnCreate(){
		transform.position = parentTransform.position;
		transform.eulerAngles = parentTransform.eulerAngles;
		lapse = Time.time;
	}
	
	protected override float GetLength(){
		return 1.83f;
	}
}
