/*
 * An editable export whose object id is always an empty string.
 */
using Domain;

namespace Desktop.Reports.ExcelExport
{
	public class BuiltInExcelExport : Domain.ExcelExport
	{
		public BuiltInExcelExport()
		{
			IsEditable = true;
		}

		protected override object ObjectId { get { return string.Empty; } }
	}
}
