/*
 * Hands the file path to _UI_XmlParser first and then searches the gridCells that it builds, so
 * that parse must come first. Each word element becomes a GridWord whose coordinates come from its
 * x and y ranges and whose letters are taken from the matching cells. The clue elements are copied
 * into gridquations. Both lists are cleared before they are refilled.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Reads a puzzle file: its cells (through _UI_XmlParser), its words and their clues.
/// </summary>
public class XmlParser : CSharpSingleton<XmlParser>
{
	public List<GridWord> gridWords = new List<GridWord>();
	public List<QuationClass> gridquations = new List<QuationClass>();

	public void BreakDownXml(string xmlFilePath)
	{
		_UI_XmlParser.Instance.BreackDownXml(xmlFilePath);
		XmlDocument doc = new XmlDocument();
		// With no resolver, external entities named in a DOCTYPE are not fetched while loading.
		doc.XmlResolver = null;
		doc.LoadXml(File.ReadAllText(xmlFilePath));

		gridWords.Clear();
		foreach (XmlNode node in doc.GetElementsByTagName("word"))
		{
			GridWord word = new GridWord();
			word.word_id = node.Attributes["id"].Value;
			int[] cols = Range(node.Attributes["x"].Value);
			int[] rows = Range(node.Attributes["y"].Value);
			// Either range may be a single number, e.g. x "3" and y "1-4" give (3,1), (3,2),
			// (3,3), (3,4); with columns in the outer loop and rows in the inner one, wordString
			// takes its letters in that order.
			for (int col = cols[0]; col <= cols[1]; col++)
			{
				for (int row = rows[0]; row <= rows[1]; row++)
				{
					IntVectore2 coordinates;
					coordinates.col = col;
					coordinates.row = row;
					word.wordCoordinates.Add(coordinates);
					word.wordString += _UI_XmlParser.Instance.gridCells.Find(cell => cell.coordinates.Equals(coordinates)).characterText;
				}
			}
			gridWords.Add(word);
		}

		gridquations.Clear();
		foreach (XmlNode node in doc.GetElementsByTagName("clue"))
		{
			gridquations.Add(new QuationClass { word_id = node.Attributes["word"].Value, number = node.Attributes["number"].Value, quation = node.InnerText });
		}
	}//

	// "3" or "1-4"
	private static int[] Range(string value)
	{
		// "1-4" gives {1, 4}; "3" splits into a single part, so both bounds are 3.
		string[] bounds = value.Split('-');
		return new int[] { int.Parse(bounds[0]), int.Parse(bounds[bounds.Length - 1]) };
	}//
}//
