/*
 * Owns three markers keyed by mark type, each cloned from a prefab in Init. Select shows a marker
 * on an identifier, then hides the marker named by its UnselectType. Both Select and Unselect
 * rebuild a marker whose object is gone. FixedUpdate updates every marker, so active ones follow
 * their targets and the confirm marker can time out. Before Init, Select logs an error and
 * Unselect does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarkSelector : MonoBehaviour {
	private IdentifierManager identifierManager;
	private Dictionary< Identifier.Type, MarkSelect > marks = new Dictionary< Identifier.Type, MarkSelect >();
	private PrefabPrototypeIdentifier prefabPrototype = new PrefabPrototypeIdentifier();

	public void Init() {
		identifierManager = MonoSingleton<UtilManager>.Instance.FindComponent<IdentifierManager>("IdentifierManager");
		if(identifierManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// 차일드를 지운다.
		MonoSingleton<UtilManager>.Instance.DestroyChilds(transform);
		
		prefabPrototype.Load( identifierManager.Prefabs );
		// Clearing is required because Dictionary.Add throws on a duplicate key when Init runs
		// again.
		marks.Clear();
		AddMark(new MarkSelect(), Identifier.Type.MarkUnitSelected);
		AddMark(new MarkSelectTile(), Identifier.Type.MarkTileSelected);
		AddMark(new MarkSelectConfirm(), Identifier.Type.MarkTileConfirm);
	}
	
	private void AddMark( MarkSelect mark, Identifier.Type type) {
		// If the clone fails, MarkSelect.Init logs and leaves TheIdentifier null, and the next
		// Select rebuilds the marker.
		mark.Init( prefabPrototype.Clone(type), transform );
		marks.Add( type, mark );
	}
	
	public void Select( Identifier.Type type, Identifier identifier, Identifier.Type markType = Identifier.Type.None ) {
		if(!marks.ContainsKey( type )) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// TheIdentifier reads null once the marker object has been destroyed.
		if( marks[type].TheIdentifier == null ) {
			ReCreateMark(type);
		}
		
		marks[ type ].Select(identifier, markType);
		// For example, selecting MarkTileConfirm hides MarkTileSelected; other markers return
		// None, which is not a key, so nothing is hidden.
		Unselect(marks[ type ].UnselectType());
	}
	
	// 마크가 사라졌을 경우를 대비해서 마크를 다시 생성한다.
	private void ReCreateMark( Identifier.Type type ) {
		// Removal must come first because AddMark uses Dictionary.Add, which throws on an existing
		// key.
		marks.Remove( type );
		if(type == Identifier.Type.MarkUnitSelected) {
			AddMark(new MarkSelect(), Identifier.Type.MarkUnitSelected);
		} else if(type == Identifier.Type.MarkTileSelected) {
			AddMark(new MarkSelectTile(), Identifier.Type.MarkTileSelected);
		} else if(type == Identifier.Type.MarkTileConfirm) {
			AddMark(new MarkSelectConfirm(), Identifier.Type.MarkTileConfirm);
		} else {
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
	}
	
	public void Unselect( Identifier.Type type ) {
		if(!marks.ContainsKey( type )) return;

		if( marks[type].TheIdentifier == null ) {
			ReCreateMark(type);
		}

		marks[ type ].Unselect();
	}
	
	private void FixedUpdate() {
		// Runs at the fixed timestep, so follow and timeout checks tick at that rate rather than
		// once per frame.
		foreach( KeyValuePair< Identifier.Type, MarkSelect > kv in marks ) {
			kv.Value.Update();
		}
	}
}
