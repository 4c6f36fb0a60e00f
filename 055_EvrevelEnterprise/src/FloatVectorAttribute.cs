/*
 * Parametric attribute accessor that reads and writes one Vec3 value.
 */
namespace Evrevel.Enterprise
{
	using Evrevel.Enterprise.Math;

	public interface FloatVectorAttribute : ParametricAttribute
	{
		Vec3 GetValue();

		void SetValue(Vec3 value);
	}
}
