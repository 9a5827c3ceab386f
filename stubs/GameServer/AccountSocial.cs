// Stand-in for the game server: what it keeps of one account for the ranking, profile, friends and tutorials.
using System;
using System.Collections.Generic;

public partial class Account
{
	// One entry of the friend list as this account sees it: the slot id the client keys it by and the
	// FriendsData.Type (1 RequestWait: I asked, 2 AcceptWait: they asked, 3 Friend).
	public class FriendLink
	{
		public int id;
		public int type;
	}

	// Tutorial.Type of the first-time ranking and roulette tutorials (0 Play: not seen yet, 1 Complete).
	public int tutorialRanking;
	public int tutorialRoulette;

	public readonly Dictionary<int, FriendLink> friends = new Dictionary<int, FriendLink>();
	public DateTime lastSeen = DateTime.Now;
}
