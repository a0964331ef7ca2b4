/// <summary>
/// What is saved of a puzzle: the letters in its cells (a space for an empty cell), its progress and completion.
/// </summary>
[System.Serializable]
public class PuzzleState
{
	public string puzzleId;
	public string letters = string.Empty;
	public int progress;
	public bool completed;
	public bool completionAnalyticSent;
}//
