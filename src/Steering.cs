/// <summary>
/// Names the three axes, x, y and z, as choices.
/// </summary>
public enum Steering
{
	xAxis,
	yAxis,
	zAxis
}//
