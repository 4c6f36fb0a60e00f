/*
 * Purchase manager variant that hides consignation. Every query keeps only rows whose flag has a
 * placement not starting with 'consignation', matched case-insensitively by ILIKE.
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
	public class PurchaseOnlyCacheManager : PurchaseCommonCacheManager
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public PurchaseOnlyCacheManager(params __Usual[] a) : base(new __Usual[0])
		{
			cQueryFlag = "SELECT *, TRUE AS enable FROM purchase_flag WHERE placement NOT ILIKE 'consignation%' ORDER BY flag_no";
			// Groups, group elements and fields are joined to purchase_flag on flag_no and
			// filtered on flag.placement, so rows under an excluded flag drop out as well.
			cQueryGroup = "SELECT * FROM purchase_group JOIN purchase_flag flag USING (flag_no) WHERE flag.placement NOT ILIKE 'consignation%' ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM purchase_group_element JOIN purchase_flag flag USING (flag_no) WHERE flag.placement NOT ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no";
			cQueryField = cQueryFieldSelectPart + " FROM purchase_field JOIN purchase_flag flag USING (flag_no) WHERE flag.placement NOT ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no, field_no";
			return ;
		}
	}
}
