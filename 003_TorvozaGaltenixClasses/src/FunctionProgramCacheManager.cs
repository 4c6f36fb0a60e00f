/*
 * Configures a DynamicCacheManager for the function program module. The constructor fills the
 * inherited query strings, table names, display name and drawing flags, and the overrides bind the
 * manager to AppData's function program window cache and its invalidation call. The four queries
 * read flags, groups, group elements and fields, each sorted by its parents' keys before its own.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
	public class FunctionProgramCacheManager : DynamicCacheManager
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public FunctionProgramCacheManager(params __Usual[] a)
		{
			// Every flag row gets enable set to true, so no per-flag access check is made at query
			// time.
			cQueryFlag = "SELECT *, true AS enable FROM function_program_flag ORDER BY flag_no";
			cQueryGroup = "SELECT * FROM function_program_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM function_program_group_element ORDER BY flag_no, group_no, group_element_no";
			// Uses the same explicit field column list as the MIDAFEN, RFP and report field
			// queries.
			cQueryField = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type FROM function_program_field ORDER BY flag_no, group_no, group_element_no, field_no";
			cName = Language.Language.GetLang("LANG_FUNCTION_PROGRAM");
			lDrawTab = true;
			lUsePlacement = true;
			#region constants
			cFlagRel = "function_program_flag";
			cGroupRel = "function_program_group";
			cGroupElementRel = "function_program_group_element";
			cFieldRel = "function_program_field";
			#endregion
			// The two function_program_data_* tables are kept in the inherited
			// aDataDependantTables array.
			aDataDependantTables = new __Array(new __Usual[] {"function_program_data_function_structure",
			"function_program_data_project"});
			return ;
		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override string GetConfirmSavingCacheString(params __Usual[] a)
		{
			return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_FUNCTION_PROGRAM");
		}
		public override WindowCache GetCache(AppData oAppData)
		{
			return oAppData.FunctionProgramWindowCache;
		}
		public override void InvalidateCache(AppData oAppData)
		{
			oAppData.InvalidateFunctionProgramWindowCache();
		}
	}
}
