/*
 * Sets up a DynamicCacheManager over the room_surface_treatment_* tables and binds it to AppData's
 * room surface treatment window cache and its invalidation method. As with RFP, a database
 * function computes the enable value for each flag. Its field query is the only one here that
 * resolves calculate_func through the PostgreSQL catalog.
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
	public class RoomSurfaceTreatmentCacheManager : DynamicCacheManager
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public RoomSurfaceTreatmentCacheManager(params __Usual[] a)
		{
			// The can_access_this_room_surface_treatment_flag(flag_no) result becomes the enable
			// column for each flag row.
			cQueryFlag = "SELECT *, can_access_this_room_surface_treatment_flag(flag_no) AS enable FROM room_surface_treatment_flag ORDER BY flag_no";
			cQueryGroup = "SELECT * FROM room_surface_treatment_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM room_surface_treatment_group_element ORDER BY flag_no, group_no, group_element_no";
			// calculate_func holds a function oid; the LEFT JOIN with pg_proc replaces it with the
			// function name (proname), and fields without a function keep NULL. The ORDER BY also
			// adds width, height and owner_alignment after field_no.
			cQueryField = "SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, calculate_field, proname as calculate_func, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type FROM room_surface_treatment_field LEFT JOIN pg_proc c ON (c.oid = calculate_func)  ORDER BY flag_no, group_no, group_element_no, field_no, width, height, owner_alignment";
			cName = Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT");
			lDrawTab = true;
			#region constants
			cFlagRel = "room_surface_treatment_flag";
			cGroupRel = "room_surface_treatment_group";
			cGroupElementRel = "room_surface_treatment_group_element";
			cFieldRel = "room_surface_treatment_field";
			#endregion
			aDataDependantTables = new __Array(new __Usual[] {"room_surface_treatment_data_room" ,
			"room_surface_treatment_data_std_room"});
			return ;
		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override string GetConfirmSavingCacheString(params __Usual[] a)
		{
			// The language key ends in COVERING rather than in the module name.
			return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_COVERING");
		}
		public override WindowCache GetCache(AppData oAppData)
		{
			return oAppData.RoomSurfaceTreatmentWindowCache;
		}
		public override void InvalidateCache(AppData oAppData)
		{
			oAppData.InvalidateRoomSurfaceTreatmentWindowCache();
		}
	}
}
