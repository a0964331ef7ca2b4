/// <summary>
/// A catalogue title; its SubCategoryID keys the cached season lists.
/// </summary>
[System.Serializable]
public class PuzzleTitle
{
	public string SubCategoryID;
	public string SubCategoryName;
	public string icon_img;
}//
