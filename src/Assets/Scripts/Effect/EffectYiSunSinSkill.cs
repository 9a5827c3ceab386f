/*
 * Timed effect of length 1.1 that keeps the creation behaviour of EffectTime unchanged.
 */
using UnityEngine;

public class EffectYiSunSinSkill : EffectTime {
	
	protected override void SetType(){
		type = Type.YiSunSinSkill;
	}
	
	protected override float GetLength(){
		return 1.1f;
	}
}
