// Stand-in for the game server: what it keeps of one account's collection beyond Account.cs (card levels).
using System.Collections.Generic;

public partial class Account
{
	// A card type's level: the client's EntityLevelData (id, type, level, exp).
	public class EntityLevel
	{
		public int id;
		public int type;
		public int level = 1;
		public int exp;
	}

	public List<EntityLevel> entityLevels = new List<EntityLevel>();
}
