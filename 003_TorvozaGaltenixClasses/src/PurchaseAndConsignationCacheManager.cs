/*
 * Purchase manager variant that reads every purchase flag, group, group element and field without
 * a filter. The name, table names, dependants and cache binding all come from
 * PurchaseCommonCacheManager.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Codeblocks;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
	public class PurchaseAndConsignationCacheManager : PurchaseCommonCacheManager
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public PurchaseAndConsignationCacheManager(params __Usual[] a) : base(new __Usual[0])
		{
			cQueryFlag = "SELECT *, TRUE AS enable FROM purchase_flag ORDER BY flag_no";
			cQueryGroup = "SELECT * FROM purchase_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM purchase_group_element ORDER BY flag_no, group_no, group_element_no";
			// Relies on the trailing space in cQueryFieldSelectPart, which the base constructor
			// has already set before this line runs.
			cQueryField = cQueryFieldSelectPart + "FROM purchase_field ORDER BY flag_no, group_no, group_element_no, field_no";
			return ;
		}
	}
}
