/// <summary>
/// An episode from the catalogue, with the ids of its category, title and season.
/// </summary>
[System.Serializable]
public class PuzzleMetadata
{
	public string ID;
	public string Sequence;
	public string CategoryID;
	public string SubCategoryID;
	public string SeasonID;
	public string FormatedName;
	public string XMLUrl;
}//
