/*
 * Answers ownership questions from the signed-in player's seasons and puzzles lists, and asks the
 * game server to unlock an episode or to buy a season with a pass. Every method reads
 * PlayerService's Player, so sign-in must have succeeded first. Requests run as coroutines on
 * UIManagerScript's object, and a successful answer replaces the player through PlayerService.
 */
using System;
using System.Collections;

public class PlayerStoreService : CSharpSingleton<PlayerStoreService>
{
	public bool IsSeasonPurchased(string seasonId)
	{
		return PlayerService.Instance.Player.seasons.Contains(seasonId);
	}//

	public bool IsEpisodeUnlocked(string episodeId)
	{
		return PlayerService.Instance.Player.puzzles.Contains(episodeId);
	}//

	public void SubscriberUnlockEpisode(PuzzleMetadata episode)
	{
		// There is no callback: the caller learns of success only through PlayerService's
		// OnPlayerDataChanged event.
		UIManagerScript.Instance.StartCoroutine(PlayerService.Instance.Send(new BaseAPI(), "unlock_episode", "episode_id", episode.ID));
	}//

	/// <summary>
	/// Spends one season pass on the season, then calls back with the server's answer.
	/// </summary>
	public void PurchaseSeason(string categoryId, PuzzleTitleSeason season, Action<BaseAPI> callback)
	{
		UIManagerScript.Instance.StartCoroutine(PurchaseSeasonCoroutine(categoryId, season, callback));
	}//

	IEnumerator PurchaseSeasonCoroutine(string categoryId, PuzzleTitleSeason season, Action<BaseAPI> callback)
	{
		APIPurchaseSeason api = new APIPurchaseSeason();
		api.Parameter.player_id = PlayerService.Instance.Player.player.player_id;
		api.Parameter.category_id = categoryId;
		api.Parameter.subcategory_id = season.SubCategoryID;
		api.Parameter.season_id = season.SeasonID;
		yield return api.Send();
		if (api.Success)
		{
			PlayerService.Instance.UpdatePlayer(api.Response.player);
		}
		// Runs after the player update, so the callback already sees the new balance; it also runs
		// on failure.
		callback(api);
	}//
}//
