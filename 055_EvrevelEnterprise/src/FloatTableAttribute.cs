/*
 * Table attribute accessor exchanging its whole contents as a float array.
 */
namespace Evrevel.Enterprise
{
	public interface FloatTableAttribute : ParametricTableAttribute
	{
		float[] GetValue();

		void SetValue(float[] value);
	}
}
