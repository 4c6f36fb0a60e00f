/*
 * Shared base for the two purchase managers. Its constructor sets the name, the flags, the
 * purchase_* table names, the five dependant data tables and the field column list, but leaves the
 * four queries for subclasses to fill. Both variants therefore share the tender window cache in
 * AppData and its invalidation call.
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
	public class PurchaseCommonCacheManager : DynamicCacheManager
	{
		/// <summary>
		/// Holds the field SELECT list without a FROM clause; subclasses append their own FROM,
		/// join and ORDER BY.
		/// </summary>
		protected string cQueryFieldSelectPart = "";
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public PurchaseCommonCacheManager(params __Usual[] a)
		{
			cName = Language.Language.GetLang("LANG_PURCHASE");
			lDrawTab = false;
			lUsePlacement = true;
			// Ends in a space so that an appended "FROM ..." still forms valid SQL.
			cQueryFieldSelectPart = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type ";
			#region constants
			cFlagRel = "purchase_flag";
			cGroupRel = "purchase_group";
			cGroupElementRel = "purchase_group_element";
			cFieldRel = "purchase_field";
			#endregion
			aDataDependantTables = new __Array(new __Usual[] {"agreement_data" ,
			"offer_data" ,
			"order_data" ,
			"tender_data" ,
			"tender_group_data"});
			return ;
		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override string GetConfirmSavingCacheString(params __Usual[] a)
		{
			return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_PURCHASE");
		}
		public override WindowCache GetCache(AppData oAppData)
		{
			return oAppData.TenderWindowCache;
		}
		public override void InvalidateCache(AppData oAppData)
		{
			oAppData.InvalidateTenderWindowCache();
		}
	}
}
