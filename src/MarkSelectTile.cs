/// <summary>
/// Tile-selected marker that refuses mark type None and plays the tile select sound when shown.
/// </summary>
public class MarkSelectTile : MarkSelect {
	protected override bool CanSelect(Identifier.Type markType) {
		if(markType == Identifier.Type.None) return false;
		
		return true;
	}
	
	protected override void OnSelect() {
		MonoSingleton<SoundManager>.Instance.Play( Sound.Type.GameSelectTile, 0 );
	}
}
