/*
 * Fetches the catalogue one level per request and caches it in memory: the category list, titles
 * keyed by category id, seasons keyed by title (SubCategoryID) and episodes keyed by season id.
 * The Fetch methods are coroutines that replace a cached list only when the request succeeds and
 * only log otherwise, so callers must yield them before reading. A getter by parent id returns
 * null for a parent that was never fetched. A lookup by item id searches every cached list and
 * gives the first match, or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The catalogue as far as it is fetched from the game server: categories, their titles, the titles'
/// seasons and the seasons' episodes.
/// </summary>
public class PuzzleCatalogService : CSharpSingleton<PuzzleCatalogService>
{
	public List<PuzzleCategory> Categories = new List<PuzzleCategory>();
	Dictionary<string, List<PuzzleTitle>> titles = new Dictionary<string, List<PuzzleTitle>>();
	Dictionary<string, List<PuzzleTitleSeason>> seasons = new Dictionary<string, List<PuzzleTitleSeason>>();
	Dictionary<string, List<PuzzleMetadata>> episodes = new Dictionary<string, List<PuzzleMetadata>>();

	public PuzzleCategory GetCategory(string categoryId)
	{
		return Categories.Find(category => category.CategoryID == categoryId);
	}//

	public List<PuzzleTitle> GetTitles(string categoryId)
	{
		return titles.ContainsKey(categoryId) ? titles[categoryId] : null;
	}//

	public PuzzleTitle GetTitle(string subCategoryId)
	{
		// Linear over all cached titles; if a title sits under two categories, whichever list is
		// enumerated first wins.
		return titles.Values.SelectMany(list => list).FirstOrDefault(title => title.SubCategoryID == subCategoryId);
	}//

	public List<PuzzleTitleSeason> GetSeasons(string subCategoryId)
	{
		return seasons.ContainsKey(subCategoryId) ? seasons[subCategoryId] : null;
	}//

	public PuzzleTitleSeason GetSeason(string seasonId)
	{
		return seasons.Values.SelectMany(list => list).FirstOrDefault(season => season.SeasonID == seasonId);
	}//

	public List<PuzzleMetadata> GetEpisodes(string seasonId)
	{
		return episodes.ContainsKey(seasonId) ? episodes[seasonId] : null;
	}//

	public PuzzleMetadata GetEpisode(string puzzleId)
	{
		return episodes.Values.SelectMany(list => list).FirstOrDefault(episode => episode.ID == puzzleId);
	}//

	public IEnumerator FetchCategories()
	{
		// Replaces Categories wholesale; titles already cached under old category ids stay in the
		// dictionary.
		yield return Fetch<PuzzleCategory>("categories", list => Categories = list);
	}//

	public IEnumerator FetchTitles(string categoryId)
	{
		// EscapeDataString keeps ids with spaces or '&' from breaking the query, e.g. "a b"
		// becomes "a%20b".
		yield return Fetch<PuzzleTitle>("titles?category=" + Uri.EscapeDataString(categoryId), list => titles[categoryId] = list);
	}//

	public IEnumerator FetchTitleSeasons(string subCategoryId)
	{
		yield return Fetch<PuzzleTitleSeason>("seasons?title=" + Uri.EscapeDataString(subCategoryId), list => seasons[subCategoryId] = list);
	}//

	public IEnumerator FetchSeasonEpisodes(string seasonId)
	{
		yield return Fetch<PuzzleMetadata>("episodes?season=" + Uri.EscapeDataString(seasonId), list => episodes[seasonId] = list);
	}//

	IEnumerator Fetch<T>(string path, Action<List<T>> keep)
	{
		BaseAPI api = new BaseAPI();
		yield return api.Send(path);
		if (api.Success)
		{
			// The answer is read as ItemList, so the body must be an object whose items field
			// holds the list.
			keep(api.Read<ItemList<T>>().items);
		}
		else
		{
			ConsoleLog.LogError("Fetching " + path + " failed: " + api.Error);
		}
	}//

	[Serializable]
	class ItemList<T>
	{
		public List<T> items;
	}
}//
