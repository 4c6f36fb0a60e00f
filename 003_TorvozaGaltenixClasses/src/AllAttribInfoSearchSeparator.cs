/*
 * An AllAttribInfo built only from blanks, zeros and null symbols, so it carries no column of its
 * own. For search it becomes a SearchSeparatorAttribute; for list columns and export it becomes
 * null.
 */
using Domain;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class AllAttribInfoSearchSeparator : AllAttribInfo
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public AllAttribInfoSearchSeparator(params __Usual[] a) : base("", 888, 0, new __Symbol((string)null), 0, new __Symbol((string)null), __Usual._NIL, 0, "", "", "", "", false, null, null, 0)
		{
            // Clears the import flag inherited from the base for this entry.
            this.lCanImportAttribute = false;
		}

		public override AbstractSimpleSearchAttribute AsAbstractSimpleSearchAttribute(Project oProject, string cTablePrefix)
		{
			return new SearchSeparatorAttribute();
		}
        public override DBRecordListColumn AsDBRecordListColumn(string cTablePrefix)
        {
            DBRecordListColumn r = null;

            // The result is null, so callers building list columns must handle a null here.
            return r;
        }
        public override ExportAttribute AsExportAttribute(string cTablePrefix)
        {
            ExportAttribute r = null;

            return r;
        }
    }
}
