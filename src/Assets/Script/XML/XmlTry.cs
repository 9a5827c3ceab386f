//Mini Hero, Mini Card가 대변신 했있슴.
public class XmlTry : XmlBundle
{
	/// <summary>
	/// Each value defaults to 0 when missing from the XML.
	/// </summary>
	public int aiMana;
	public int aiEntityType; //mini card type
	public int myEntityType; //mini card type
}
