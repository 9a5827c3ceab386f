/*
 * Timed effect of length 1.2 that copies the parent's position and rotation when created and
 * starts its timer at that moment.
 */
using UnityEngine;

public class EffectYiSunSinAttack : EffectTime {
	
	protected override void SetType(){
		type = Type.YiSunSinAttack;
	}
	
	protected override void OnCreate(){
		transform.position = parentTransform.position;
		transform.eulerAngles = parentTransform.eulerAngles;
		lapse = Time.time;
	}
	
	protected override float GetLength(){
		return 1.2f;
	}
}
