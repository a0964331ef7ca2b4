/*
 * Each puzzle's state is one JSON string in PlayerPrefs, keyed "puzzleState_" plus its id. Reading
 * a puzzle that was never saved yields a fresh state with only its id set. CurrentPuzzleState is
 * the only state this class writes, so it must be assigned before SaveCurrentPuzzleState.
 */
using UnityEngine;

/// <summary>
/// Keeps the puzzles' states in PlayerPrefs.
/// </summary>
public static class PuzzleStateService
{
	public static PuzzleState CurrentPuzzleState;

	public static string LastPlayedPuzzleId
	{
		get { return PlayerPrefs.GetString("lastPlayedPuzzleId", string.Empty); }
		set { PlayerPrefs.SetString("lastPlayedPuzzleId", value); }
	}//

	public static PuzzleState Load(string puzzleId)
	{
		string state = GetStateString(puzzleId);
		return state == string.Empty ? new PuzzleState { puzzleId = puzzleId } : JsonUtility.FromJson<PuzzleState>(state);
	}//

	public static bool IsCompleted(string puzzleId)
	{
		// Each query parses the whole saved JSON again; an unsaved puzzle reads as not completed
		// with progress 0.
		return Load(puzzleId).completed;
	}//

	// percent of the puzzle's letters that are right
	public static int GetProgress(string puzzleId)
	{
		return Load(puzzleId).progress;
	}//

	public static string GetStateString(string puzzleId)
	{
		return PlayerPrefs.GetString("puzzleState_" + puzzleId, string.Empty);
	}//

	public static void SaveCurrentPuzzleState()
	{
		PlayerPrefs.SetString("puzzleState_" + CurrentPuzzleState.puzzleId, JsonUtility.ToJson(CurrentPuzzleState));
	}//
}//
