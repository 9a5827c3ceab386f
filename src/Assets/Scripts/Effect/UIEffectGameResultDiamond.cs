/*
 * Same placement as UIEffectGameResultBronze, reported under the UIGameResultDiamond type.
 */
using UnityEngine;

public class UIEffectGameResultDiamond : UIEffectGameResultBronze {
	
	protected override void SetType(){
		type = Type.UIGameResultDiamond;
	}
}
