using System.Collections.Generic;
using System.Linq;

namespace Stores
{
	public class CheckTheCorrectWords : CSharpSingleton<CheckTheCorrectWords>
	{
		/// <summary>
		/// Percent of the grid's letter cells that hold their solution; 0 before any grid (the play area has not woken).
		/// </summary>
		public int CalculateProgress()
		{
			if (GridGenerator.Instance == null)
			{
				return 0;
			}
			List<CellScript> cells = GridGenerator.Instance.gridcellScriptList;
			if (cells.Count == 0)
			{
				return 0;
			}
			return cells.Count(cell => cell.InputText.text == cell.SolutionText.text) * 100 / cells.Count;
		}//
	}
}//
