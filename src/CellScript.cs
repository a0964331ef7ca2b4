/*
 * A letter cell of the crossword grid. When it can be edited, a tap turns off the highlight on
 * GridInteraction's previously selected cell and sets the clue index from the cell's word id. It
 * then makes this cell the selected one and hands the word id and the cell to OnSelectedQuation.
 * UpdateVisual picks the word-selected sprite while its word is selected, and otherwise the
 * completed-word sprite for hint cells or the normal one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CellScript : MonoBehaviour, IPointerClickHandler
{
	public Image cellImage;
	public Image cellSelectedImage;
	public Text InputText;
	public Text SolutionText;
	public bool isFilled;
	public bool CanEdit;
	public bool isHintCell;
	public bool correctAndLocked;
	public bool allLettersFilled;

	/// <summary>
	/// A tapped cell selects its word, with the cell as the selected cell.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (!CanEdit)
		{
			return;
		}
		GridInteraction gridInteraction = GridInteraction.Instance;
		string wordId = gridInteraction.GetWordIdFromCell(transform, true);
		if (gridInteraction.currentSelectedCell != null)
		{
			gridInteraction.currentSelectedCell.GetComponent<CellScript>().cellSelectedImage.enabled = false;
		}
		// The word id must be a whole number here, or int.Parse throws.
		gridInteraction.QuationIndex = int.Parse(wordId);
		gridInteraction.currentSelectedCell = transform;
		gridInteraction.OnSelectedQuation(wordId, transform);
	}//

	public void UpdateVisual(bool isDeselected)
	{
		GridInteraction gridInteraction = GridInteraction.Instance;
		if (!isDeselected)
		{
			cellImage.sprite = gridInteraction.wordSelectedSprite;
		}
		else
		{
			cellImage.sprite = isHintCell ? gridInteraction.wordCompleteSprite : gridInteraction.cellNormalSprite;
		}
	}//
}//
