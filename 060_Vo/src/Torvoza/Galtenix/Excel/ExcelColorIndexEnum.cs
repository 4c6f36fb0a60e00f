namespace Torvoza.Galtenix.Excel
{
	/// <summary>
	/// Excel's palette colours by ColorIndex, as the exporters give them to the header configuration.
	/// </summary>
	public enum ExcelColorIndexEnum
	{
		Black = 1,
		White = 2
	}
}
