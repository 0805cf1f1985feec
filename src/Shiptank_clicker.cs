// Registry of strings used by Achievements and Leaderboards
static public class Shiptank_clicker 
{
	//  Achievements
	public const string achievement_2 = "ACHIEVEMENT_ID_PLACEHOLDER";
	
}
