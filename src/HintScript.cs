/*
 * Fills one cell of the selected word as a hint. It finds the word's first unfilled cell and picks
 * an enabled key from the word's hand whose value is that cell's solution. It moves the selection
 * to that cell, marks it as a hint and locked, and has InputKeyboard place the key. Nothing
 * happens when the word is full or no such key remains.
 */
using UnityEngine;

namespace Galrerex
{
	public class HintScript : MonoBehaviour
	{
		/// <summary>
		/// Places the right letter, from the word's hand, into the first open cell of the current word.
		/// </summary>
		public void PlaceSingleCellWithinWord()
		{
			GridInteraction gridInteraction = GridInteraction.Instance;
			GridWord word = gridInteraction.currentSelectedWord;
			int index = gridInteraction.getUnFilledCellIndex(word, 0);
			if (index < 0)
			{
				return;
			}
			CellScript cell = word.wordCells[index].GetComponent<CellScript>();
			GameObject key = word.keyBoardCells.Find(k => !k.GetComponent<InputKeyboardKey>().isDisable
				&& k.GetComponent<InputKeyboardKey>().keyValue == cell.SolutionText.text);
			if (key == null)
			{
				return;
			}
			gridInteraction.currentSelectedCell.GetComponent<CellScript>().cellSelectedImage.enabled = false;
			gridInteraction.currentSelectedCell = cell.transform;
			cell.isHintCell = true;
			cell.correctAndLocked = true;
			InputKeyboard.Instance.PlaceKey(key.GetComponent<InputKeyboardKey>());
		}//
	}
}//
