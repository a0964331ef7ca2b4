using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InputKeyboard : MonoBehaviour
{
	public static InputKeyboard Instance;
	public GameObject keyPrefab;
	private System.Random random = new System.Random();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Gives each word its hand: a key for each of its letters and six random ones, shuffled, named by their letters.
	/// </summary>
	public void CreateKeys()
	{
		foreach (Transform key in transform)
		{
			key.gameObject.SetActive(false);
			Destroy(key.gameObject);
		}
		foreach (GridWord word in XmlParser.Instance.gridWords)
		{
			List<char> letters = word.wordString.ToList();
			for (int i = 0; i < 6; i++)
			{
				letters.Add((char)('A' + random.Next(26)));
			}
			foreach (char letter in letters.OrderBy(letter => random.Next()))
			{
				GameObject key = Instantiate(keyPrefab);
				key.name = letter.ToString();
				key.GetComponent<InputKeyboardKey>().keyValue = key.name;
				key.SetActive(false);
				key.transform.SetParent(transform, false);
				word.keyBoardCells.Add(key);
			}
		}
	}//

	/// <summary>
	/// Shows the sprites of the current word's first keyCount keys.
	/// </summary>
	public void enable_disableKeySprites(int keyCount)
	{
		List<GameObject> keys = GridInteraction.Instance.currentSelectedWord.keyBoardCells;
		for (int i = 0; i < keys.Count; i++)
		{
			keys[i].GetComponent<Image>().enabled = i < keyCount;
		}
	}//

	/// <summary>
	/// Puts the key's letter into the selected cell and takes the key out of the hand; a full grid ends the puzzle.
	/// A letter that is not locked is replaced: the keys that the cell took go back to their words' hands.
	/// </summary>
	public void PlaceKey(InputKeyboardKey key)
	{
		GridInteraction gridInteraction = GridInteraction.Instance;
		CellScript cell = gridInteraction.currentSelectedCell.GetComponent<CellScript>();
		if (!cell.CanEdit || cell.isFilled && cell.correctAndLocked)
		{
			return;
		}
		foreach (GridWord word in XmlParser.Instance.gridWords)
		{
			GameObject placedKey;
			if (word.placedWordCells.TryGetValue(cell.transform, out placedKey))
			{
				placedKey.GetComponent<InputKeyboardKey>().isDisable = false;
				placedKey.SetActive(word == gridInteraction.currentSelectedWord);
				word.placedWordCells.Remove(cell.transform);
			}
		}
		cell.InputText.text = key.keyValue;
		cell.isFilled = true;
		key.isDisable = true;
		key.gameObject.SetActive(false);
		gridInteraction.currentSelectedWord.placedWordCells[cell.transform] = key.gameObject;
		GameManagerScript.Instance.SetWordAsModified(gridInteraction.currentSelectedWord);

		if (gridInteraction.checkAllCellsAreFilled())
		{
			GameManagerScript.Instance.OnGridFilled();
		}
		else
		{
			gridInteraction.selectNextKey();
		}
	}//
}//
