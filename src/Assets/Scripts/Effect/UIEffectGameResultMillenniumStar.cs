/*
 * Same placement as UIEffectGameResultBronze, reported under the UIGameResultMillenniumStar type.
 */
using UnityEngine;

public class UIEffectGameResultMillenniumStar : UIEffectGameResultBronze {
	
	protected override void SetType(){
		type = Type.UIGameResultMillenniumStar;
	}
}
