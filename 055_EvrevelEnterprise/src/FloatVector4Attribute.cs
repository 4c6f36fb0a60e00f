/*
 * Parametric attribute accessor that reads and writes one Vec4 value.
 */
namespace Evrevel.Enterprise
{
	using Evrevel.Enterprise.Math;

	public interface FloatVector4Attribute : ParametricAttribute
	{
		Vec4 GetValue();

		void SetValue(Vec4 value);
	}
}
