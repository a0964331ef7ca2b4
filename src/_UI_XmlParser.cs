/*
 * Reads a crossword-style grid from XML into a list of _UI_GridCell records that other code reads
 * through the static Instance. BreackDownXml clears the list first, then loads either the file at
 * the given path or the assigned TextAsset, and adds one record per cell element in document
 * order.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.IO;

public class _UI_GridCell
{
	public IntVectore2 coordinates;
	public string characterText;
    public string number;
    public string inputText;
    public bool IsContainLetter;
}

public class _UI_XmlParser : MonoBehaviour
{
    static _UI_XmlParser xmlparserInstance;
	public TextAsset xmlFile;
	public List<_UI_GridCell> gridCells;
    
    void Awake()
    {
        xmlparserInstance = this;
        gridCells = new List<_UI_GridCell>();
    }
	

	public void BreackDownXml(string xmlFilePath = "") {
		gridCells.Clear();
    	XmlDocument doc = new XmlDocument();
		// A null XmlResolver stops the document from fetching external resources such as DTDs
		// while loading.
		doc.XmlResolver = null;
		if(!string.IsNullOrEmpty(xmlFilePath))
		{
			doc.LoadXml(File.ReadAllText(xmlFilePath));
		}
		else
		{
			doc.LoadXml(xmlFile.text);
		}
		//add all cells to list
    	XmlNodeList cells = doc.GetElementsByTagName("cell");
    	foreach(XmlNode node in cells)
		{

			_UI_GridCell gridcell = new _UI_GridCell();
			// x and y are required: a missing attribute or non-integer value throws, leaving the
			// list with only the cells read so far.
			gridcell.coordinates.col = int.Parse(node.Attributes["x"].Value);
			gridcell.coordinates.row = int.Parse(node.Attributes["y"].Value);

			if(node.Attributes["solution"] != null)
			{
				gridcell.characterText =	string.Empty + node.Attributes["solution"].Value;
			}else
			{
				gridcell.characterText = string.Empty;
			}

			if(node.Attributes["number"] != null)
			{
				gridcell.number =	string.Empty + node.Attributes["number"].Value;
			}else
			{
				gridcell.number = string.Empty;
			}
			
			// Only type="block" marks a cell as empty; a missing type or any other value counts as
			// a letter cell.
			if(node.Attributes["type"] != null && node.Attributes["type"].Value == "block")
			{
				gridcell.IsContainLetter = false;
			}
			else
			{
				gridcell.IsContainLetter = true;
			}
			// Player input starts empty for every cell.
			gridcell.inputText = string.Empty;
			gridCells.Add(gridcell);
			
		}
	}

    public static _UI_XmlParser Instance
    {
        get { return xmlparserInstance; }
    }
}//
