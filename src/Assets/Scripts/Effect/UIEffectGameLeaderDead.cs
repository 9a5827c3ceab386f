/*
 * Timed effect of length 1.8 that runs the EffectTime creation step first, then moves to the fixed
 * world point (0, 5.55, 0).
 */
using UnityEngine;

public class UIEffectGameLeaderDead : EffectTime {
	
	protected override void SetType(){
		type = Type.UIGameLeaderDead;
	}
	
	protected override void OnCreate(){
		base.OnCreate();
		
		transform.position = new Vector3(0.0f,5.55f,0.0f);
	}
	
	protected override float GetLength(){
		return 1.8f;
	}
}
