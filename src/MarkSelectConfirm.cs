/*
 * Confirmation marker that plays its Idle trigger and a confirm sound when selected, then hides
 * itself once Length seconds have passed. Selecting it also makes MarkSelector hide the
 * tile-selected mark.
 */
using UnityEngine;

public class MarkSelectConfirm : MarkSelect {
	private const float Length = 0.6f;
	private float lapse;
	private Animator animator;
	
	protected override void OnInit() {
		markPosition = new Vector3(0.0f, 0.07f, 0.0f);

		if(identifier == null) return;
		
		// 애니메이터를 얻어온다.
		identifier.gameObject.SetActive(true);
		animator = identifier.GetComponentInChildren< Animator >();
		identifier.gameObject.SetActive(false);
		if(animator == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnSelect() {
		// 애니메이션을 재생한다.
		if(animator == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		animator.SetTrigger( "Idle" );
		
		lapse = Time.time;
		
		MonoSingleton<SoundManager>.Instance.Play( Sound.Type.GameConfirmTile, 0 );
	}
	
	protected override void OnUpdate() {
		// For example, a marker selected at 10.0 s hides on the first update at or after 10.6 s.
		if( Time.time - lapse < Length ) return;
		
		Unselect();
	}
	
	public override Identifier.Type UnselectType() {
		return Identifier.Type.MarkTileSelected;
	}
}
