/*
 * Timed effect of length 2.7 that copies the parent's position and rotation when created and
 * starts its timer at that moment.
 */
using UnityEngine;

public class EffectWizardSkill02 : EffectTime {
	
	protected override void SetType(){
		type = Type.WizardSkill02;
	}
	
	protected override void OnCreate(){
		transform.position = parentTransform.position;
		transform.eulerAngles = parentTransform.eulerAngles;
		lapse = Time.time;
	}
	
	protected override float GetLength(){
		return 2.7f;
	}
}
