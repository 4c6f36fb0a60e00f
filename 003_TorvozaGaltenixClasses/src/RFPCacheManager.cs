/*
 * Sets up a DynamicCacheManager over the rfp_* tables and binds it to AppData's RFP window cache
 * and its invalidation method. Unlike the function program, MIDAFEN, purchase and report managers,
 * the enable column here is not a constant; the database computes it for each flag.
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
	public class RFPCacheManager : DynamicCacheManager
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public RFPCacheManager(params __Usual[] a)
		{
			// can_access_this_rfp_flag(flag_no) is a database function called once per flag row.
			// Its result becomes the enable column that several other managers hard-code to true.
			cQueryFlag = "SELECT *, can_access_this_rfp_flag(flag_no) AS enable FROM rfp_flag ORDER BY flag_no";
			cQueryGroup = "SELECT * FROM rfp_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM rfp_group_element ORDER BY flag_no, group_no, group_element_no";
			cQueryField = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type  FROM rfp_field ORDER BY flag_no, group_no, group_element_no, field_no";
			cName = Language.Language.GetLang("LANG_RFP");
			// Placement is not turned on here, unlike in the function program and MIDAFEN managers.
			lDrawTab = true;
			#region constants
			cFlagRel = "rfp_flag";
			cGroupRel = "rfp_group";
			cGroupElementRel = "rfp_group_element";
			cFieldRel = "rfp_field";
			#endregion
			// The three rfp_data_* tables are recorded as dependants.
			aDataDependantTables = new __Array(new __Usual[] {"rfp_data_room" ,
			"rfp_data_std_room" ,
			"rfp_data_zone"});
			return ;
		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override string GetConfirmSavingCacheString(params __Usual[] a)
		{
			return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_RFP");
		}
		public override WindowCache GetCache(AppData oAppData)
		{
			return oAppData.RFPWindowCache;
		}
		public override void InvalidateCache(AppData oAppData)
		{
			oAppData.InvalidateRFPWindowCache();
		}
	}
}
