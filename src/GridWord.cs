using System.Collections.Generic;
using UnityEngine;

public class GridWord
{
	public string word_id;
	public string wordString = string.Empty;
	public List<IntVectore2> wordCoordinates = new List<IntVectore2>();
	public List<Transform> wordCells = new List<Transform>();
	// the word's hand: a key for each of its letters and six more
	public List<GameObject> keyBoardCells = new List<GameObject>();
	// the cells filled from this hand, with their keys
	public Dictionary<Transform, GameObject> placedWordCells = new Dictionary<Transform, GameObject>();
	public bool isChecked;
}//
