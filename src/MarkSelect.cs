/*
 * Controls one selection marker object, whose own Identifier is the marker and whose
 * identifierTarget is the unit it follows. Init parents the marker under a transform and hides it.
 * Select shows it at the target's local position, Unselect hides it and resets it to markPosition,
 * and Update keeps an active marker on its target each tick. Subclasses hook in through OnInit,
 * OnSelect, OnUpdate, CanSelect and UnselectType.
 */
using UnityEngine;

public class MarkSelect {
	protected Identifier identifier;
	protected Identifier identifierTarget;
	protected Transform parent;
	protected Vector3 markPosition = Vector3.zero;
	
	public Identifier TheIdentifier {
		get { return identifier; }
	}
	
	public void Init(GameObject theGameObject, Transform theParent) {
		if(theGameObject == null || theParent == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		parent = theParent;

		identifier = theGameObject.GetComponent<Identifier>();
		if(identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		// The marker stays hidden until the first Select.
		identifier.transform.parent = parent;
		identifier.gameObject.SetActive(false);
		// OnInit runs only after the Identifier lookup succeeds, so subclass setup can use
		// identifier.
		OnInit();
	}
	
	public void Select(Identifier theIdentifier, Identifier.Type markType) {
		// A refused mark type leaves the marker in its current state.
		if(!CanSelect(markType)) return;
		if(identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		identifier.transform.parent = parent;
		identifier.gameObject.SetActive(true);
		identifier.transform.localPosition = theIdentifier.transform.localPosition;
		identifierTarget = theIdentifier;
		OnSelect();
	}
	
	public void Unselect() {
		if(identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		identifier.transform.parent = parent;
		identifier.gameObject.SetActive(false);
		identifier.transform.localPosition = markPosition;
	}
	
	public void Update() {
		if(IsActive()) {
			UpdatePosition();
			OnUpdate();
		}
	}
	
	private void UpdatePosition() {
		// A destroyed target compares equal to null in Unity, so the marker hides itself instead
		// of throwing.
		if(identifier == null || identifierTarget == null) {
			Unselect();
			return;
		}

		identifier.transform.localPosition = identifierTarget.transform.localPosition;
	}
	
	protected bool IsActive() {
		if(identifier == null) return false;
		// Uses activeInHierarchy, so an inactive parent also stops updates.
		if(!identifier.gameObject.activeInHierarchy) return false;
		
		return true;
	}
	
	protected virtual void OnInit() {
		// Rest position that Unselect restores; subclasses override it.
		markPosition = new Vector3(0.0f, 0.08f, 0.0f);
	}

	protected virtual void OnSelect() {
	}

	protected virtual void OnUpdate() {
	}
	
	/// <summary>
	/// Names the mark MarkSelector hides after this one is selected; None hides nothing.
	/// </summary>
	public virtual Identifier.Type UnselectType() {
		return Identifier.Type.None;
	}
	
	protected virtual bool CanSelect(Identifier.Type markType) {
		return true;
	}
}
