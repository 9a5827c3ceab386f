/*
 * Places a timed effect of length 1.9 at the parent's position when created and starts its timer
 * then.
 */
using UnityEngine;

public class EffectWizardSkill01 : EffectTime {
	
	protected override void SetType(){
		type = Type.WizardSkill01;
	}
	
	protected override void OnCreate(){
		transform.position = parentTransform.position;
		lapse = Time.time;
	}
	
	protected override float GetLength(){
		return 1.9f;
	}
}
