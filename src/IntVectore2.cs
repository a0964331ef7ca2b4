/// <summary>
/// Column and row of a grid cell, compared by value when XmlParser looks cells up.
/// </summary>
public struct IntVectore2
{
	public int col;
	public int row;
}//
