/*
 * Parametric attribute accessor that reads and writes one System.Drawing Color.
 */
namespace Evrevel.Enterprise
{
	using System.Drawing;

	public interface ColorAttribute : ParametricAttribute
	{
		Color GetValue();

		void SetValue(Color value);
	}
}
