using System.Collections;
using Stores;
using UnityEngine;

public class GameManagerScript : MonoBehaviour
{
	public static GameManagerScript Instance;
	public GameObject backPanel;
	public bool initializing;
	public bool gridStateLoading;
	private bool stateModified;

	void Awake()
	{
		Instance = this;
	}

	public void GenerateGrid(string puzzleId, GameObject fromPanel)
	{
		StartCoroutine(LoadPuzzle(puzzleId, fromPanel, false));
	}//

	public void ResumeGame(string puzzleId, GameObject fromPanel)
	{
		StartCoroutine(LoadPuzzle(puzzleId, fromPanel, true));
	}//

	/// <summary>
	/// Downloads the puzzle, builds its grid and the words' hands, brings back its letters when resuming,
	/// and shows the play area with the first clue.
	/// </summary>
	private IEnumerator LoadPuzzle(string puzzleId, GameObject fromPanel, bool resume)
	{
		// The progress panel is shown here and hidden on both ways out of this method.
		UIManagerScript.Instance.IsEnableProgressPanel = true;
		DownloadRequest request = new DownloadRequest(PuzzleCatalogService.Instance.GetEpisode(puzzleId).XMLUrl);
		yield return request.Send();
		// A failed download leaves the current state, grid and panels untouched.
		if (request.Response == null)
		{
			UIManagerScript.Instance.IsEnableProgressPanel = false;
			UIManagerScript.Instance.ShowAlert(Localize.GetWord("server_error", "Something went wrong =("));
			yield break;
		}

		initializing = true;
		PuzzleStateService.CurrentPuzzleState = PuzzleStateService.Load(puzzleId);
		PuzzleStateService.LastPlayedPuzzleId = puzzleId;
		PuzzleCategoryManager.Instance.Episode = puzzleId;
		OrientationManager.Instance.isPlayAreaOn = true;

		// The saved letters are written into gridcellScriptList below, so this must come after
		// GenerateGrid.
		XmlParser.Instance.BreakDownXml(request.Response.cacheInfo.GetLocalFilePath());
		GridGenerator.Instance.GenerateGrid();
		InputKeyboard.Instance.CreateKeys();
		if (resume)
		{
			gridStateLoading = true;
			string letters = PuzzleStateService.CurrentPuzzleState.letters;
			// letters holds one character per cell in list order, with a space for an empty cell.
			// For example, "AB C" fills cells 0, 1 and 3 and leaves cell 2 empty. The loop stops
			// at the shorter of the two lengths, so a saved string of another length does not
			// throw.
			for (int i = 0; i < letters.Length && i < GridGenerator.Instance.gridcellScriptList.Count; i++)
			{
				CellScript cell = GridGenerator.Instance.gridcellScriptList[i];
				cell.isFilled = letters[i] != ' ';
				cell.InputText.text = cell.isFilled ? letters[i].ToString() : string.Empty;
			}
			gridStateLoading = false;
		}

		backPanel = fromPanel;
		fromPanel.SetActive(false);
		GridInteraction.Instance.QuationIndex = 1;
		GridInteraction.Instance.OnSelectedQuation("1");
		initializing = false;
		// This is cleared last, so any change flagged while loading is dropped and not saved.
		stateModified = false;
		UIManagerScript.Instance.backPanelName = "GAMEPLAY_BACK";
		UIManagerScript.Instance.IsEnableProgressPanel = false;
	}

	/// <summary>
	/// Saves the grid's letters and progress; a grid with every letter right completes the puzzle.
	/// </summary>
	public void SaveGridPuzzleState()
	{
		PuzzleState state = PuzzleStateService.CurrentPuzzleState;
		// Nothing is written before a puzzle is loaded, or when no word was marked modified since
		// the last save.
		if (state == null || !stateModified)
		{
			return;
		}
		state.letters = string.Empty;
		foreach (CellScript cell in GridGenerator.Instance.gridcellScriptList)
		{
			// This is the same layout that the resume loop reads back: one character per cell,
			// with a space for an empty cell.
			state.letters += cell.isFilled ? cell.InputText.text : " ";
		}
		state.progress = CheckTheCorrectWords.Instance.CalculateProgress();
		// The |= keeps a puzzle completed once it has reached 100, even if its progress later
		// drops.
		state.completed |= state.progress == 100;
		PuzzleStateService.SaveCurrentPuzzleState();
		stateModified = false;
	}//

	/// <summary>
	/// Every cell is filled: the state is saved, and the next-episode panel tells whether the puzzle is complete.
	/// </summary>
	public void OnGridFilled()
	{
		SaveGridPuzzleState();
		UIManagerScript.Instance.IsEnableNextEpisodePanel = true;
	}//

	/// <summary>
	/// A word whose cells are all filled shows its cells as filled.
	/// </summary>
	public void UpdateWordCellTileState(GridWord word)
	{
		// TrueForAll is true for a word with no cells.
		bool filled = word.wordCells.TrueForAll(cell => cell.GetComponent<CellScript>().isFilled);
		word.wordCells.ForEach(cell => cell.GetComponent<CellScript>().allLettersFilled = filled);
	}//

	public void SetWordAsModified(GridWord word)
	{
		stateModified = true;
	}//
}//
