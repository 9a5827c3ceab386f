/*
 * Attaches a book highlight to the Transform passed as argument 0. It sits one unit forward of the
 * centre of the first BoxCollider found in that object or its children and is scaled by 1.5. Each
 * update then keeps its world X on the parent's X and pins its world Z at 1.0.
 */
using UnityEngine;

public class UIEffectBook : Effect {
	
	const float StretchScale = 1.5f;
	const float OffsetZ = 1.0f;

	Transform parentTransform;
	
	protected override void SetType(){
		type = Type.UIBook;
	}
	
	protected override void SetArguments(){
		parentTransform = GetArgument(0) as Transform;
	}
	
	protected override void OnCreate(){
		if( parentTransform == null ){
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		BoxCollider boxCollider = parentTransform.GetComponentInChildren<BoxCollider>();
		if( boxCollider == null ){
			CLog.Instance.ErrorLog(2);
			return;
		}
		
		transform.parent = parentTransform;
		transform.localPosition = Vector3.forward + boxCollider.center;
		transform.localScale = Vector3.one*StretchScale;
	}
	
	protected override void OnUpdate(){
		if( parentTransform == null ){
			return;
		}
		
		transform.position = new Vector3(parentTransform.position.x,transform.position.y,OffsetZ);
	}
}
