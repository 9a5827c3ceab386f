/// <summary>
/// Holds layer numbers and bit masks built from them with 1 &lt;&lt; layer. For example,
/// layerMaskUnit = 256 | 8192 = 8448, and layerMaskNormal = 1 | 32 | 1024 = 1057.
/// </summary>
public  class LayerManager
{
	

	public const int Default = 0;
	public const int UI = 5;
	public const int Unit = 8;
	public const int UIBack = 9;
	public const int UI3D = 10;
	public const int Weapon = 11;

	public const int UI3DUnit = 13;


	public const int layerMaskNormal = 1 << Default | 1 << UI | 1 << UI3D;

	public const int layerMaskUnit = 1 << Unit | 1 << UI3DUnit;

}
