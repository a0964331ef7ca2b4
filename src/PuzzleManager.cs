using UnityEngine;
using UnityEngine.UI;

public static class PuzzleManager
{
	/// <summary>
	/// The resume button shows the last played episode, when there is one.
	/// </summary>
	public static void SetResumeEpisodeName(GameObject homeButton, GameObject resumeButton, Text resumeText)
	{
		string episodeName = PuzzleCategoryManager.Instance.GetResumeEpisodeName();
		resumeButton.SetActive(episodeName != string.Empty);
		resumeText.text = episodeName;
	}//
}//
