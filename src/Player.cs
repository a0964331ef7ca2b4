using System.Collections.Generic;

/// <summary>
/// The player's data as the game server keeps it: what it owns, and the parents of what it owns.
/// </summary>
[System.Serializable]
public class Player
{
	public bool IsSubscribed;
	public List<string> puzzles;
	public List<string> seasons;
	public List<string> parent_categories;
	public List<string> parent_titles;
	public List<string> parent_seasons;
	public Profile player;

	[System.Serializable]
	public class Profile
	{
		public string player_id;
		public Balance balance;
	}

	[System.Serializable]
	public class Balance
	{
		public int season_pass;
	}
}//
