/*
 * Getter and setter pair for a single int value.
 */
namespace Evrevel.Enterprise
{
	public interface IntAttribute
	{
		int GetValue();

		void SetValue(int value);
	}
}
