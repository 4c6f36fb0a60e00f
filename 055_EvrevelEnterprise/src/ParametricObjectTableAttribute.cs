/*
 * Table attribute returning its entries as a parametric object array.
 */
namespace Evrevel.Enterprise
{
		public interface ParametricObjectTableAttribute : ParametricTableAttribute
	{
		ParametricObject[] GetValue();
	}
}
