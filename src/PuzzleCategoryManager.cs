using UnityEngine;
using System;
using System.Collections.Generic;
using Stores;

/// <summary>
/// Set as the instance in Awake. Wraps catalog lookups and keeps the current selection and resume
/// data in PlayerPrefs.
/// </summary>
public class PuzzleCategoryManager : MonoBehaviour
{
	public static PuzzleCategoryManager Instance;
	public bool isPlayingTodaysPuzzle;
	public bool isResumePuzzle;
	public string loadNewsCatID = string.Empty,  loadNewsSubCatID = string.Empty;
	
	void Awake()
	{
		Instance = this;
	}//

	#region Metadata properties (Metadata could be held in local db file or API ) 
	/// <summary>
	/// Get PuzzleCategory.CategoryName
	/// </summary>
	/// <param name="categoryKey">CategoryID </param>
	/// <returns></returns>
	public string GetCategoryTitle(string categoryKey)
	{
		// Each title getter logs and returns an empty string when the catalog has no entry, so
		// callers get a blank title, not a null.
		PuzzleCategory categoryTitle = CSharpSingleton < PuzzleCatalogService >.Instance.GetCategory(categoryKey);
		if(categoryTitle == null)
		{
			ConsoleLog.LogError("missing Category object, categoryKey: " + categoryKey);
			return string.Empty;
		}
		return categoryTitle.CategoryName;
	}//
	
	/// <summary>
	/// Get PuzzleTitle.SubCategoryName
	/// </summary>
	/// <param name="subCategoryKey">SubCategoryID </param>
	/// <returns></returns>
	public string GetSubCategoryTitle(string subCategoryKey)
	{
		PuzzleTitle subCategoryObject = CSharpSingleton < PuzzleCatalogService >.Instance.GetTitle(subCategoryKey);
		if(subCategoryObject == null)
		{
			ConsoleLog.LogError("missing Title object, subCategoryKey: " + subCategoryKey);
			return string.Empty;
		}
		return subCategoryObject.SubCategoryName;
	}//
	
	/// <summary>
	/// Get PuzzleTitleSeason.Season_Name
	/// </summary>
	/// <param name="seasoneKey">SeasonID </param>
	/// <returns></returns>
	public string GetSeasonTitle(string seasoneKey)
	{
		PuzzleTitleSeason season = CSharpSingleton < PuzzleCatalogService >.Instance.GetSeason(seasoneKey);
		if(season == null)
		{
			ConsoleLog.LogError("missing Season object, seasoneKey: " + seasoneKey);
			return string.Empty;
		}
		return season.Season_Name;
	}//
	
	/// <summary>
	/// Get PuzzleTitleSeason.SeasonID
	/// </summary>
	/// <param name="seasoneKey">SeasonID </param>
	/// <returns></returns>
	public string GetSeasonID(string seasoneKey)
	{
		// Returns the key unchanged.
		return seasoneKey;
	}//
	
	/// <summary>
	/// Get PuzzleMetadata.FormatedName
	/// </summary>
	/// <param name="puzzleId">PuzzleID </param>
	/// <returns></returns>
	public string GetEpisodeTitle(string puzzleId)
	{
		PuzzleMetadata episode = CSharpSingleton < PuzzleCatalogService >.Instance.GetEpisode(puzzleId); 
		if(episode == null)
		{
			ConsoleLog.LogError("missing Episode object, puzzleId: " + puzzleId);
			return string.Empty;
		}
		return episode.FormatedName;
	}//
		

	/// <summary>
	/// If each puzzle in season is completed.
	/// </summary>
	/// <param name="seasonId">SeasonID </param>
	/// <returns></returns>
	public bool IsSeasonCompleted(string seasonId)
	{
		// A season with no episodes counts as completed. The loop stops at the first episode
		// PuzzleStateService reports as not completed.
		List < PuzzleMetadata > episodes = CSharpSingleton < PuzzleCatalogService >.Instance.GetEpisodes(seasonId);
		bool seasonCompleted = true;
		for (int i=0; i < episodes.Count; i++)
		{
			string episodeId = episodes[i].ID;
			if(PuzzleStateService.IsCompleted(episodeId) == false)
			{
				seasonCompleted = false;
				break;
			}
		}
		return seasonCompleted;
	}//

	/// <summary>
	/// IsSeasonPurchased at category
	/// </summary>
	/// <param name="categoryId">CategoryID</param>
	/// <returns></returns>
	public bool IsAnySeasonPurchasedInCategory(string categoryId)
	{
		// Checks the player's parent_categories list, not individual season purchases.
		return CSharpSingleton < PlayerService >.Instance.Player.parent_categories.Contains(categoryId);
	}//

	/// <summary>
	/// IsSeasonPurchased at subcategory
	/// </summary>
	/// <param name="subcategoryKey">subcategoryKey</param>
	/// <returns></returns>
	public bool IsAnySeasonPurchasedInSubCategory(string subcategoryKey)
	{
		return CSharpSingleton < PlayerService >.Instance.Player.parent_titles.Contains(subcategoryKey);
	}//
	#endregion
	

	#region properties
	/// <summary>
	/// Current category.
	/// </summary>
	public string Category 
	{
		// Selection is stored in PlayerPrefs, so it survives restarts. It reads as an empty string
		// until set.
		get { return PlayerPrefs.GetString("currentCategory", string.Empty); }
		set { PlayerPrefs.SetString("currentCategory", value); }
	}//
	
	/// <summary>
	/// Current subcategory.
	/// </summary>
	public string SubCategory
	{
		get { return PlayerPrefs.GetString("subCategory", string.Empty); }
		set { PlayerPrefs.SetString("subCategory", value);}
	}//

	/// <summary>
	/// Current season.
	/// </summary>
	public string Season
	{
		get { return PlayerPrefs.GetString("seasonId",string.Empty); }
		set { PlayerPrefs.SetString("seasonId" , value); }
	}//

	/// <summary>
	/// Current episode.
	/// </summary>
	public string Episode 
	{
		get { return PlayerPrefs.GetString("episodeId",string.Empty); }
		set { PlayerPrefs.SetString("episodeId" , value); }
	}//

	#endregion

	/// <summary>
	/// Get resume episode Name
	/// </summary>
	/// <returns></returns>
	public string GetResumeEpisodeName()
	{
		// Each missing link (no last puzzle, episode or season) yields an empty string.
		if(string.IsNullOrEmpty(PuzzleStateService.LastPlayedPuzzleId))
		{
			return string.Empty;
		}
 		
		PuzzleMetadata episode = CSharpSingleton < PuzzleCatalogService >.Instance.GetEpisode(PuzzleStateService.LastPlayedPuzzleId);
		if(episode == null)
		{
			return string.Empty;
		}
		PuzzleTitleSeason season = CSharpSingleton < PuzzleCatalogService >.Instance.GetSeason(episode.SeasonID);
		if(season == null)
		{
			return string.Empty;
		}
 		string subcatname = GetSubCategoryTitle(episode.SubCategoryID);
		// Subcategory "X" with season Sequence 2 and episode Sequence 5 gives "X" on one line and
		// "S2 E5" on the next.
		return subcatname + "\n" + string.Format("S{0} E{1}", season.Sequence, episode.Sequence);
	}//
	
	
	public string GetTodaysPuzzleImageURLKey(string puzzleName)
	{
		// Puzzle name "abc" gives the key "TodaysPuzzle__abc".
		return "TodaysPuzzle__"+puzzleName;
	}//
	

	#region Resume puzzle properties

		/// <summary>
		/// Resume puzzle id.
		/// </summary>
		public string ResumePuzzleID
		{
			get { return PlayerPrefs.GetString("resumePuzzle", string.Empty); }
			set { PlayerPrefs.SetString("resumePuzzle" , value); }
		}//
		
		
		/// <summary>
		/// Resume puzzle season id.
		/// </summary>
		public string ResumeSeasonId
		{
			get { return PlayerPrefs.GetString("resumeSeasonId", string.Empty); }
			set { PlayerPrefs.SetString("resumeSeasonId", value); }
		}//


		/// <summary>
		/// // resume puzzle percent.
		/// </summary>
		public string ResumePercent // it sets and gets resume puzzle percentage
		{
			// Progress is kept as a string and reads "0" when never set.
			get { return PlayerPrefs.GetString("resumePercent" , "0"); }
			set { PlayerPrefs.SetString("resumePercent" , value); }
		}//
		

		/// <summary>
		/// Resume Todays puzzle name.
		/// </summary>
		public string ResumeTodaysPuzzleName
		{
			get { return PlayerPrefs.GetString("resumeTodaysPuzzleName" ,string.Empty); }
			set { PlayerPrefs.SetString("resumeTodaysPuzzleName" , value); }
		}//
	
		/// <summary>
		/// Resume Todays puzzle image URL.
		/// </summary>
		public string ResumeTodaysPuzzleImageURL
		{
			get { return PlayerPrefs.GetString("resumeTodaysPuzzleImageURL" , string.Empty); }
			set { PlayerPrefs.SetString("resumeTodaysPuzzleImageURL" , value); }
		}//
		

		/// <summary>
		/// combine puzzle state and stores player pause state
		/// </summary>
		public void ResumePuzzleStatus()
		{
			// A completed episode clears all resume data. An incomplete one records progress only
			// when not already resuming, so a resumed puzzle keeps its stored values. Grid state
			// is saved in both cases.
			if(PuzzleStateService.IsCompleted(PuzzleCategoryManager.Instance.Episode) == false)
			{
				if(Instance.isResumePuzzle == false)
				{
					ResumePercent = ""+CheckTheCorrectWords.Instance.CalculateProgress();
					ResumePuzzleID = Episode;
					ResumeSeasonId = Instance.Season;
				}
			}
			else
			{
				ResumePercent = "0";
				ResumePuzzleID = string.Empty;
				ResumeSeasonId = string.Empty;
			}
	
			GameManagerScript.Instance.SaveGridPuzzleState();
			 
		}//

	#endregion
}//End of PuzzleCategoryManager
