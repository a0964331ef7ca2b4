/// <summary>
/// A catalogue season; its SeasonID keys the cached episode lists.
/// </summary>
[System.Serializable]
public class PuzzleTitleSeason
{
	public string SeasonID;
	public string SubCategoryID;
	public string Season_Name;
	public string Sequence;
	public string Season_img;
	public int Episode_count;
}//
