/*
 * Parametric attribute accessor that reads and writes one Rotation4 value.
 */
namespace Evrevel.Enterprise
{
	using Evrevel.Enterprise.Math;

	public interface FloatRotationAttribute : ParametricAttribute
	{
		Rotation4 GetValue();

		void SetValue(Rotation4 value);
	}
}
