// Stand-in for the game server: what it keeps of one account for presents, quests and other rewards, in memory.
using System;
using System.Collections.Generic;

public partial class Account
{
	public class Present
	{
		public int id;
		public string sender = "";
		public PresentData.Type type;
		public int subType;
		public int quantity;
		public int title;               // PresentItem's title: TextType 901 + title - 1
		public DateTime limit;
		public bool sent;               // the client of this session has it
	}

	public class Quest
	{
		public int id;
		public int type;
		public int subType;
		public QuestState state = QuestState.InProgress;
		public int value01;
		public int value02;
	}

	// The post box; null until the account's first session makes the welcome gifts.
	public List<Present> presents;

	public List<Quest> quests;
	public int questDate;               // the day (yyyyMMdd) the daily quests are for

	public int visitDay;                // days visited in the visit event
	public int visitDate;               // the last day (yyyyMMdd) visited

	public HashSet<int> couponKinds = new HashSet<int>();

	// Seasons that ended with this account ranked, whose reward it has not had: (season, its top point).
	public List<int[]> seasonRewards = new List<int[]>();

	public int appReviewRejection;
	public int appReviewAgree;

	public int announcementSeen;
}
