/*
 * Sets up a DynamicCacheManager over the tdb_* tables. The constructor supplies the flag, group,
 * group element and field queries plus the table names, and the overrides bind the manager to
 * AppData's MIDAFEN window cache and its invalidation method. It matches the function program
 * manager except that it also sets lPlacementNotNull and lists three dependant tables.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Codeblocks;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// MIDAFEN module, built on the tdb tables.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
	public class MidafenCacheManager : DynamicCacheManager
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public MidafenCacheManager(params __Usual[] a)
		{
			// All MIDAFEN flags are enabled.
			cQueryFlag = "SELECT *, true AS enable FROM tdb_flag ORDER BY flag_no";
			cQueryGroup = "SELECT * FROM tdb_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM tdb_group_element ORDER BY flag_no, group_no, group_element_no";
			// The column list is spelled out, and the doubled space before FROM does not affect
			// the SQL.
			cQueryField = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type  FROM tdb_field ORDER BY flag_no, group_no, group_element_no, field_no";
			cName = Language.Language.GetLang("LANG_MIDAFEN");
			lDrawTab = true;
			lUsePlacement = true;
			// No other manager in these files sets lPlacementNotNull; here it is turned on
			// together with lUsePlacement.
			lPlacementNotNull = true;
			#region constants
			cFlagRel = "tdb_flag";
			cGroupRel = "tdb_group";
			cGroupElementRel = "tdb_group_element";
			cFieldRel = "tdb_field";
			#endregion
			// The three tdb_data_* tables are recorded as dependants of these definitions.
			aDataDependantTables = new __Array(new __Usual[] {"tdb_data_component",
			"tdb_data_standard_component",
			"tdb_data_system"});
			return ;
		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override string GetConfirmSavingCacheString(params __Usual[] a)
		{
			return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_MIDAFEN");
		}
		public override WindowCache GetCache(AppData oAppData)
		{
			return oAppData.MidafenWindowCache;
		}
		public override void InvalidateCache(AppData oAppData)
		{
			oAppData.InvalidateMidafenWindowCache();
		}
	}
}
