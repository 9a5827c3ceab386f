/*
 * Same placement as UIEffectGameResultBronze, reported under the UIGameResultSilver type.
 */
using UnityEngine;

public class UIEffectGameResultSilver : UIEffectGameResultBronze {
	
	protected override void SetType(){
		type = Type.UIGameResultSilver;
	}
}
