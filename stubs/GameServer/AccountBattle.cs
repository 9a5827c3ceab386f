// Stand-in for the game server: what it keeps of one account for battles, in memory.
public partial class Account
{
	public Match match;
	public int aiWins;
	public int aiDefeats;
	public int rankedSeason;		// the last season in which it played a ranked match
}
