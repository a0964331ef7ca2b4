/*
 * Asks the game server to buy a season with one season pass. Send sends Parameter under the name
 * purchase_season. Only when the base request reports Success does it read Response, which holds
 * the purchased season and the player.
 */
using System.Collections;

/// <summary>
/// Buys a season for one season pass.
/// </summary>
public class APIPurchaseSeason : BaseAPI
{
	public RequestParameter Parameter = new RequestParameter();
	public ResponseData Response;

	public IEnumerator Send()
	{
		yield return Send("purchase_season", Parameter);
		if (Success)
		{
			Response = Read<ResponseData>();
		}
	}//

	[System.Serializable]
	public class RequestParameter
	{
		public string player_id;
		public string category_id;
		public string subcategory_id;
		public string season_id;
	}

	[System.Serializable]
	public class ResponseData
	{
		public string purchased_season;
		public Player player;
	}
}//
