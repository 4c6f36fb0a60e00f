/*
 * Table attribute exchanging its whole contents as a string array.
 */
namespace Evrevel.Enterprise
{
	public interface StringTableAttribute : ParametricTableAttribute
	{
		string[] GetValue();

		void SetValue(string[] value);
	}
}
