/*
 * Axis constants fixed at 0, 1 and 2, usable as component indexes.
 */
namespace Evrevel.Enterprise.Math
{
	public enum Axis
	{
		X = 0,
		Y = 1,
		Z = 2
	}
}
