/*
 * Getter and setter pair for a single float value.
 */
namespace Evrevel.Enterprise
{
	public interface FloatAttribute
	{
		float GetValue();

		void SetValue(float value);
	}
}
