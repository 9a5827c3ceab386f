// Stand-in for the game server: what it keeps of one account for the shops, in memory.
using System;
using System.Collections.Generic;

public partial class Account
{
	// The shop tutorial's free pack has been taken.
	public bool freePackTaken;
	// Products sold a limited number of times: productId -> times bought.
	public Dictionary<int, int> limitedProducts = new Dictionary<int, int>();

	// The ticket (subscription) in use: its productId (0: none) and its days.
	public int ticketProductId;
	public DateTime ticketStart;
	public DateTime ticketEnd;

	// When the roulette can be spun again; a new account's is ready.
	public DateTime rouletteOpen = DateTime.Now.AddHours(-1);

	// Today's rotation shop: its day (yyyyMMdd), the cards bought from it, its three cards.
	public int rotationDate;
	public int rotationPurchases;
	public int[] rotationTypes = new int[3];
}
