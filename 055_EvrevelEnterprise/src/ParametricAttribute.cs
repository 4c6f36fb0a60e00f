/*
 * Base for attribute accessors, reporting the attribute's type name and its own name.
 */
namespace Evrevel.Enterprise
{
	public interface ParametricAttribute
	{
		string GetTypeName();

		string GetName();
	}
}
