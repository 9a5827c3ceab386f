/*
 * Holds a single Give or Accept choice, exposed as Shop.
 */
using UnityEngine;

public class Free
{
	public enum Type
	{
		Give = 0,
		Accept = 1
	}

	private Type shop;

	public Type Shop
	{
		set { shop = value; }
		get { return shop; }
	}
}
