/*
 * Marks tiles with the Tile type and the ETC kind only.
 */
using UnityEngine;

public class IdentifierTile : Identifier
{
	protected override void SetType()
	{
		type = Identifier.Type.Tile;
		kind = Identifier.Kind.ETC;
	}
}
