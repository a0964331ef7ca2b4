using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class _UI_GridGenerator : MonoBehaviour
{
    GridLayoutGroup gridGroup;
    GameObject parentObj;
    public GameObject cellPrefab;
    public List<_UI_GridCell> gridcellList;
    

	public static _UI_GridGenerator Instance;
	void Awake()
	{
		Instance = this;
	}

	/**
	* Create cells for grid using xml values
	*/
	void CreateCells(string name)
	{
		//Parse xml for getting data for the grid
		_UI_XmlParser.Instance.BreackDownXml(name);
		// Gives each cell the parent's current cell width on both axes, making cells square.
		// gridGroup and parentObj come from the same object in BuildGrid.
		float width = parentObj.GetComponent<GridLayoutGroup>().cellSize.x;

		gridGroup.cellSize = new Vector2(width,width);

		// The list is shared with the parser, so the next parse clears it.
		gridcellList = _UI_XmlParser.Instance.gridCells;
		//Create a cells for grid
		GameObject cell = null;
		foreach (_UI_GridCell itemS in gridcellList)
		{
			cell = Instantiate<GameObject>(cellPrefab);
			cell.transform.SetParent(parentObj.transform);
			cell.transform.localScale = Vector3.one;

			if(itemS.IsContainLetter == false)
			{
				// Block cells are still created with their image hidden, so every cell keeps its
				// place in the layout order.
				cell.GetComponent<Image>().enabled = false;	
			}
		}
	}//

	/// <summary>
	/// Builds the grid.
	/// </summary>
	/// <param name="xmlName">Xml name.</param>
	/// <param name="gridBackground">Grid background.</param>
	public void BuildGrid(string xmlName,GameObject gridBackground)
	{
		gridGroup = gridBackground.GetComponent<GridLayoutGroup>();  
		parentObj = gridBackground;
		 
		// gridGroup and parentObj must be set before CreateCells uses them.
		CreateCells(xmlName);
	}//
}//End of _UI_GridGenerator class
