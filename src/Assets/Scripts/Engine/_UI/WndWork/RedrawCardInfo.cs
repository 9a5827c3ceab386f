/*
 * Holds an id, an Identifier.Type and a GameObject for one card used in redraw, each readable and
 * replaceable through a property.
 */
using UnityEngine;

// 다시뽑기용 
	
public class RedrawCardInfo
{
	int id;
	Identifier.Type type;
	GameObject gameObject;

	public RedrawCardInfo(int theId, Identifier.Type theType, GameObject theGameObject)
	{
		id = theId;
		type = theType;
		gameObject = theGameObject;
	}

	public int Id
	{
		set { this.id = value; }
		get { return this.id; }
	}
	
	public Identifier.Type TheType
	{
		set { this.type = value; }
		get { return this.type; }
	}

	public GameObject TheGameObject
	{
		set { this.gameObject = value; }
		get { return this.gameObject; }
	}	
}
