/*
 * Same placement as UIEffectGameResultBronze, reported under the UIGameResultPlatinum type.
 */
using UnityEngine;

public class UIEffectGameResultPlatinum : UIEffectGameResultBronze {
	
	protected override void SetType(){
		type = Type.UIGameResultPlatinum;
	}
}
