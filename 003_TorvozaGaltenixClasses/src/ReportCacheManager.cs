/*
 * Sets up a DynamicCacheManager over the report_* tables and binds it to AppData's report window
 * cache and its invalidation method. It is the only manager here that assigns no
 * aDataDependantTables and sets neither lUsePlacement nor lPlacementNotNull, so those keep
 * whatever the base class gives them.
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
	public class ReportCacheManager : DynamicCacheManager
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public ReportCacheManager(params __Usual[] a)
		{
			// Every report flag is enabled unconditionally.
			cQueryFlag = "SELECT *, TRUE AS enable FROM report_flag ORDER BY flag_no";
			cQueryGroup = "SELECT * FROM report_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM report_group_element ORDER BY flag_no, group_no, group_element_no";
			cQueryField = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type  FROM report_field ORDER BY flag_no, group_no, group_element_no, field_no";
			cName = Language.Language.GetLang("LANG_REPORTS");
			// lDrawTab is false here, as in the purchase managers, while the other managers set it
			// to true.
			lDrawTab = false;
			#region constants
			cFlagRel = "report_flag";
			cGroupRel = "report_group";
			cGroupElementRel = "report_group_element";
			cFieldRel = "report_field";
			#endregion
			return ;
		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override string GetConfirmSavingCacheString(params __Usual[] a)
		{
			// The language key is resolved on each call rather than being stored in a field.
			return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_REPORT");
		}
		public override WindowCache GetCache(AppData oAppData)
		{
			return oAppData.ReportWindowCache;
		}
		public override void InvalidateCache(AppData oAppData)
		{
			oAppData.InvalidateReportWindowCache();
		}
	}
}
