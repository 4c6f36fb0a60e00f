/*
 * A built-in report level with a null project that stores the given description and string id.
 */
using Torvoza.Galtenix.Classes;

namespace JrxmlUI
{
	public class StaticReportLevel : ReportLevel
	{
		public StaticReportLevel(string cName, string cDesc, string cStrId)
			: base(0, cName, (Project)null)
		{
			cDescription = cDesc;
			this.cStrId = cStrId;
			lBuiltIn = true;
		}
	}
}
