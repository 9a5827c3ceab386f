/*
 * Sets the Shadow type with the ETC kind and overrides nothing else.
 */
using UnityEngine;

public class IdentifierShadow : Identifier {
	public IdentifierShadow()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Shadow;
		this.kind = Identifier.Kind.ETC;
	}
}
