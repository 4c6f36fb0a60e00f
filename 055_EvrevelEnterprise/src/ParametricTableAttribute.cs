/*
 * Base for table attributes, adding a read-only entry count.
 */
namespace Evrevel.Enterprise
{
	public interface ParametricTableAttribute : ParametricAttribute
	{
		int Length { get; }
	}
}
