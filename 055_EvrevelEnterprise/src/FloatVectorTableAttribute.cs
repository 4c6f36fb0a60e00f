/*
 * Read-only table attribute returning its entries as a Vec3 array.
 */
namespace Evrevel.Enterprise
{
	using Evrevel.Enterprise.Math;

	public interface FloatVectorTableAttribute : ParametricTableAttribute
	{
		Vec3[] GetValue();
	}
}
