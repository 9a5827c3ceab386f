// Stand-in for the game server: what it keeps of one account, in memory (each area of the server adds its part).
using System.Collections.Generic;

public partial class Account
{
	public class Card
	{
		public int id;
		public int type;
	}

	public class Deck
	{
		public int id;
		public string name;
		public List<Card> cards = new List<Card>();
	}

	public int id;
	public string loginId;
	public int loginType;
	public string name = "#";
	public int nation;

	public int gold = 1000;
	public int gem = 50;
	public int fragment;
	public int level = 1;
	public int exp;
	public int trainingLevel;
	public int challengeLevel;
	public int tutorialStage;

	public List<Card> cards = new List<Card>();
	public List<Deck> decks = new List<Deck>();
	public int selectDeckId;
	public List<Card> leaders = new List<Card>();
	public int selectLeaderId;

	// rank: point, type, streak, played, win, topPoint, ranking
	public int[] rank = { 0, 1, 0, 0, 0, 0, 0 };
}
