/*
 * Fills the end-of-puzzle panel each time it is enabled. RenderingRoutine looks up the current
 * puzzle and its title and season in the catalog, and waits for fetches when they are not cached
 * yet. It sends the completion analytic once per puzzle state, loads the season image, rebuilds
 * the puzzle grid through downloadXML, and picks the Home or Next Episode label and the complete
 * or incomplete audio and animation. The button handlers then load hintButtonUI.NextPuzzle, return
 * to the start-up panel, share on Facebook or close back to gameplay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class NextEpisodePanelScript : MonoBehaviour
{
	public GridLayoutGroup myEpisodeGrid;
	public HintButtonUI hintButtonUI;
	
	[SerializeField] 
	private Text homeOrNextText;
	[SerializeField] 
	private Text moreHintText;
	[SerializeField] 
	private Image episodeImage;
	
	

    public Animator episodeCompleteAnimator;
    /// <summary>
    /// Localization keys passed to Localize.GetWord, with the English fallbacks given at each call
    /// site.
    /// </summary>
    public string homeCSV = "win_popup_home";
	public string nextepisodeCSV = "win_popup_next";
	public string hintCSV = "puzzle_button_hints";

	void OnEnable ()
	{
		// Restarted on every enable, so the panel content is rebuilt each time it is shown.
		StartCoroutine (RenderingRoutine ());
	}

    void OnDestroy()
    {
        ImageExt.DestroyOverrideSprite(episodeImage);
	}
	
	IEnumerator RenderingRoutine ()
	{
		// Removes the previous grid items before downloadXML builds a new grid into myEpisodeGrid.
		Helper.ClearOldListItems (myEpisodeGrid);

		PuzzleState state = PuzzleStateService.CurrentPuzzleState;
		PuzzleMetadata puzzle = PuzzleCatalogService.Instance.GetEpisode(state.puzzleId);
		PuzzleTitle title = PuzzleCatalogService.Instance.GetTitle(puzzle.SubCategoryID);
		PuzzleTitleSeason season = PuzzleCatalogService.Instance.GetSeason(puzzle.SeasonID);
		
		if (season == null || title == null)
		{
			if (title == null)
			{
				// Started on UIManagerScript rather than on this panel, so the fetch keeps running
				// even if this panel is disabled while waiting.
				UIManagerScript.Instance.StartCoroutine(PuzzleCatalogService.Instance.FetchTitles(puzzle.CategoryID));
			}
            if (season == null)
			{
                UIManagerScript.Instance.StartCoroutine(PuzzleCatalogService.Instance.FetchTitleSeasons(puzzle.SubCategoryID));
			}
           
            // Re-queries the catalog every frame. The title is only used by the analytic, so once
            // completionAnalyticSent is true only the season is awaited, and title may still be
            // null after this point.
            yield return new WaitUntil(() =>
            {
	            title = PuzzleCatalogService.Instance.GetTitle(puzzle.SubCategoryID);
	            season = PuzzleCatalogService.Instance.GetSeason(puzzle.SeasonID);
	            return (state.completionAnalyticSent || title != null) && (season != null);
            });
		}

		// The flag is saved with the puzzle state, so reopening the panel for a puzzle that was
		// already reported sends nothing.
		if (state.completionAnalyticSent == false && PuzzleStateService.IsCompleted (puzzle.ID))
		{
			// Analytics
			SendAnalytic (title.SubCategoryName, season.Season_Name, puzzle.FormatedName);
			state.completionAnalyticSent = true;
			PuzzleStateService.SaveCurrentPuzzleState();
		}

		LoadApiDataManager.Instance.DownloadImage(season.Season_img, episodeImage, null);
		// Render Puzzle Grid
		StartCoroutine (downloadXML (puzzle.SeasonID, myEpisodeGrid.gameObject));

		bool isComplete = PuzzleStateService.IsCompleted (puzzle.ID);

		if (PuzzleCategoryManager.Instance.isPlayingTodaysPuzzle) { 
			homeOrNextText.text = Localize.GetWord (homeCSV, "HOME");
		} else {
			homeOrNextText.text = Localize.GetWord (nextepisodeCSV, "NEXT EPISODE");
		}
		
		PlayMedia (isComplete);
		
		AudioManager.Instance.PlayAudioClip ("swoosh");
		
		yield return null;
	}
	
	IEnumerator downloadXML (String episodeKey, GameObject myPuzzleGrid)
	{
		PuzzleState state = PuzzleStateService.CurrentPuzzleState;
		PuzzleMetadata puzzle = PuzzleCatalogService.Instance.GetEpisode(state.puzzleId);
		
		// Loads the current puzzle's XML from XMLUrl. With no response the grid is left empty;
		// otherwise it is built from the cached local file.
		DownloadRequest request = new DownloadRequest(puzzle.XMLUrl);
		yield return request.Send();
		if (request.Response == null)
		{
			yield break;
		}
		_UI_GridGenerator.Instance.BuildGrid(request.Response.cacheInfo.GetLocalFilePath(), myPuzzleGrid);
	}

	public void OnExzminePuzzleClick()
	{
		UIManagerScript.Instance.IsEnableNextEpisodePanel = false;
	}

	public void OnNextEpisodeClick()
	{
		// Without a next puzzle the button falls back to the home screen, and in both cases this
		// panel is closed afterwards.
		if (hintButtonUI.NextPuzzle != null)
		{
			PuzzleMetadata nextPuzzle = hintButtonUI.NextPuzzle;
			PuzzleCategoryManager.Instance.Episode = nextPuzzle.ID;
			UIManagerScript.Instance.LastPanelName = "nextPanel";
			GameManagerScript.Instance.GenerateGrid(nextPuzzle.ID,
				UIManagerScript.Instance.startUpPanel);
		}
		else
		{
			GoHomeScreen();
		}
		
		UIManagerScript.Instance.IsEnableNextEpisodePanel = false;
	}
	
	private void GoHomeScreen()
	{
		// Ends with the start-up panel shown and the progress panel hidden, whatever the progress
		// panel's state was before.
		if (!UIManagerScript.Instance.IsEnableProgressPanel)
		{
			UIManagerScript.Instance.IsEnableProgressPanel = true;
		}

		UIManagerScript.Instance.IsEnableStartUpPanel = true;
		UIManagerScript.Instance.IsEnableProgressPanel = false;
	}

	public void OnBragOnFacebookClick ()
	{
		MSP_FacebookShareScript.Instance.PostWithAuthCheck_Episode();
	}

	public void OnCloseButtonClick ()
	{	
		// Sets gameplay as the target of back navigation before this panel closes.
		UIManagerScript.Instance.backPanelName = "GAMEPLAY_BACK";
		UIManagerScript.Instance.IsEnableNextEpisodePanel = false;
		AudioManager.Instance.PlayAudioClip ("buttonpress");
	}

	private void SendAnalytic (string titleName, string seasonName, string episodeName)
	{
		// Sends two events: a plain one, then one carrying the show, season and episode names.
		UnityAnalyticManagerScript.Instance.SetAnalyticCustomEvent ("Players completes the puzzle correctly.", null);
	
		Dictionary<string, object> customAnalytics = new Dictionary<string, object> ();
		customAnalytics.Add ("TV SHOW", titleName);
		customAnalytics.Add ("SEASON", seasonName);
		customAnalytics.Add ("EPISODE", episodeName);

		UnityAnalyticManagerScript.Instance.SetAnalyticCustomEvent (
			"Player completes a puzzle, and this returns the puzzle that was completed.", customAnalytics);

	}

	void PlayMedia (bool isComplete)
	{
		// Complete puzzles play the correct sound and the episodeAnimation trigger; incomplete
		// ones play the incorrect sound and the idle trigger.
		if (isComplete) {
			AudioManager.Instance.PlayAudioClip ("puzzlecomplete_correct");
			episodeCompleteAnimator.SetTrigger ("episodeAnimation");
		} else {
			AudioManager.Instance.PlayAudioClip ("puzzlecomplete_incorrect");
			episodeCompleteAnimator.SetTrigger ("idle");
		}
	}
}
