using UnityEngine;

public class HintButtonUI : MonoBehaviour
{
	/// <summary>
	/// The episode after the one being played in its season, when the player may play it; else null.
	/// </summary>
	public PuzzleMetadata NextPuzzle
	{
		get
		{
			PuzzleCatalogService catalog = PuzzleCatalogService.Instance;
			PuzzleMetadata current = catalog.GetEpisode(PuzzleStateService.CurrentPuzzleState.puzzleId);
			var episodes = catalog.GetEpisodes(current.SeasonID);
			int index = episodes.IndexOf(current);
			if (index + 1 >= episodes.Count)
			{
				return null;
			}
			PuzzleMetadata next = episodes[index + 1];
			bool playable = PlayerStoreService.Instance.IsSeasonPurchased(next.SeasonID) || PlayerService.Instance.Player.IsSubscribed
				|| PlayerStoreService.Instance.IsEpisodeUnlocked(next.ID);
			return playable ? next : null;
		}
	}

	public void OnHintButtonClick()
	{
		UIManagerScript.Instance.IsEnablePuzzleHintPanel = true;
		AudioManager.Instance.PlayAudioClip("buttonpress");
	}//
}//
