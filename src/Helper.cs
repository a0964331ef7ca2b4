using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Helper
{
	/// <summary>
	/// Removes the items of a list grid.
	/// </summary>
	public static void ClearOldListItems(GridLayoutGroup grid)
	{
		foreach (Transform child in grid.transform)
		{
			child.gameObject.SetActive(false);
			Object.Destroy(child.gameObject);
		}
	}//

	public static int GetActiveChildLength(GridLayoutGroup grid)
	{
		int count = 0;
		foreach (Transform child in grid.transform)
		{
			if (child.gameObject.activeSelf)
			{
				count++;
			}
		}
		return count;
	}//

	/// <summary>
	/// Makes the scroll content as high as the rows of the grid; rows -1: a row for each item.
	/// </summary>
	public static void SetGridHeight(GridLayoutGroup grid, RectTransform content, int rows = -1)
	{
		if (rows == -1)
		{
			rows = GetActiveChildLength(grid);
		}
		content.sizeDelta = new Vector2(content.sizeDelta.x, rows * grid.cellSize.y);
	}//

	/// <summary>
	/// Runs the coroutines together and waits until all of them have ended.
	/// </summary>
	public static IEnumerator StartCoroutines(this MonoBehaviour behaviour, List<IEnumerator> routines)
	{
		List<Coroutine> running = new List<Coroutine>();
		foreach (IEnumerator routine in routines)
		{
			running.Add(behaviour.StartCoroutine(routine));
		}
		foreach (Coroutine coroutine in running)
		{
			yield return coroutine;
		}
	}//

	public static string ReplaceValues(this string text, Dictionary<string, string> values)
	{
		foreach (KeyValuePair<string, string> pair in values)
		{
			text = text.Replace(pair.Key, pair.Value);
		}
		return text;
	}//

	public static string Unescape(this string text)
	{
		return Regex.Unescape(text);
	}//
}//
