/*
 * Same placement as UIEffectGameResultBronze, reported under the UIGameResultGold type.
 */
using UnityEngine;

public class UIEffectGameResultGold : UIEffectGameResultBronze {
	
	protected override void SetType(){
		type = Type.UIGameResultGold;
	}
}
