/// <summary>
/// A catalogue category: its id keys the title lists that PuzzleCatalogService caches.
/// </summary>
[System.Serializable]
public class PuzzleCategory
{
	public string CategoryID;
	public string CategoryName;
}//
