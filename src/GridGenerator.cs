/*
 * Builds the crossword grid from _UI_XmlParser's parsed cells. It clears the old cells, then
 * copies the cell prefab once per parsed cell and names the copy "col,row". Each copy stores its
 * solution, and only letter cells are editable and visible. Their scripts are collected for the
 * progress check. The cell size is the grid's width over the largest column number (at least 1),
 * so 600 across 15 gives square cells of 40. Finally each of XmlParser's words looks up its cells
 * by coordinate. Awake publishes the instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridGenerator : MonoBehaviour
{
	public static GridGenerator Instance;
	public GridLayoutGroup grid;
	public GameObject cellPrefab;
	public List<CellScript> gridcellScriptList = new List<CellScript>();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Makes a cell for each cell of the parsed puzzle (blocks shown as blocks, named "x,y"), and gives the words their cells.
	/// </summary>
	public void GenerateGrid()
	{
		Helper.ClearOldListItems(grid);
		gridcellScriptList.Clear();
		Dictionary<IntVectore2, Transform> cells = new Dictionary<IntVectore2, Transform>();
		int columns = 1;
		foreach (_UI_GridCell item in _UI_XmlParser.Instance.gridCells)
		{
			GameObject cell = Instantiate(cellPrefab);
			cell.name = item.coordinates.col + "," + item.coordinates.row;
			cell.transform.SetParent(grid.transform, false);
			cell.SetActive(true);

			CellScript cellScript = cell.GetComponent<CellScript>();
			cellScript.SolutionText.text = item.characterText;
			cellScript.CanEdit = item.IsContainLetter;
			cellScript.cellImage.enabled = item.IsContainLetter;
			if (item.IsContainLetter)
			{
				gridcellScriptList.Add(cellScript);
			}
			cells[item.coordinates] = cell.transform;
			columns = System.Math.Max(columns, item.coordinates.col);
		}

		float width = ((RectTransform)grid.transform).sizeDelta.x / columns;
		grid.cellSize = new Vector2(width, width);

		foreach (GridWord word in XmlParser.Instance.gridWords)
		{
			word.wordCoordinates.ForEach(coordinates => word.wordCells.Add(cells[coordinates]));
		}
	}//
}//
