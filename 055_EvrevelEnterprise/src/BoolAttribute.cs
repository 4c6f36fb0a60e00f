/*
 * Internal accessor that reads and writes one boolean parametric attribute.
 */
namespace Evrevel.Enterprise
{
	internal interface BoolAttribute : ParametricAttribute
	{
		bool GetValue();

		void SetValue(bool value);
	}
}
