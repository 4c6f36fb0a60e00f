/*
 * A built-in report level that passes a null project to its base, cannot be edited and always
 * shows tree image 5.
 */
using Torvoza.Galtenix.Classes;

namespace JrxmlUI
{
	public class StaticExcelExportLevel : ReportLevel
	{
		public StaticExcelExportLevel(string cName, string cDescription, string cStringID)
			: base(0, cName, (Project)null)
		{
			this.cDescription = cDescription;
			cStrId = cStringID;
			lBuiltIn = true;
		}

		public override bool Editable
		{
			get
			{
				return false;
			}
		}

		public override int TreeImageIndex
		{
			get
			{
				return 5;
			}
		}
	}
}
