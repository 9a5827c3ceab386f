// 유니티 레이어 번호 (LayerManager 와 같은 값)
public enum Layer
{
	Default		= LayerManager.Default,
	UI			= LayerManager.UI,
	Unit		= LayerManager.Unit,
	UIBack		= LayerManager.UIBack,
	UI3D		= LayerManager.UI3D,
	Weapon		= LayerManager.Weapon,
	Selector	= 12,
	UI3DUnit	= LayerManager.UI3DUnit,
}
