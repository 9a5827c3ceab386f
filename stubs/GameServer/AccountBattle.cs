// Stand-in for the game server: what it keeps of one account for battles, in memory.
public partial class Account
{
	public Match match;
	public int aiWins;
	public int aiDefeats;
}
