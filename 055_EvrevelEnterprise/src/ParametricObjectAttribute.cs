/*
 * Attribute whose value is a single parametric object, read-only here.
 */
namespace Evrevel.Enterprise
{
	public interface ParametricObjectAttribute : ParametricAttribute
	{
		ParametricObject GetValue();
	}
}
