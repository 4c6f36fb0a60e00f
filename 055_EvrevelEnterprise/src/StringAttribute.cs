/*
 * Parametric attribute accessor that reads and writes one string.
 */
namespace Evrevel.Enterprise
{
	public interface StringAttribute : ParametricAttribute
	{
		string GetValue();

		void SetValue(string value);
	}
}
