/*
 * Configures the room exporter inherited from RoomExcelExporter for room surface treatments. It
 * passes the project's surface-treatment window cache to the base constructor, then overwrites
 * inherited query, title and ordering fields. Rows are limited to rooms with a surface treatment
 * type above '0' and ordered by room_func_no.
 */
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using Vo.Library;
using Vulcan;

namespace Torvoza.Galtenix.Excel
{
    public class RoomSurfaceTreatmentExcelExporter : RoomExcelExporter
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="oProject">The project</param>
        /// <param name="oExcel">Reference to the Excel object</param>
        public RoomSurfaceTreatmentExcelExporter(Classes.Project oProject, IExcelWrapper oExcel) :
            base(oProject, oExcel, oProject.RoomSurfaceTreatmentWindowCache)
        {
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'room_surface_treatment_field', 'f', 1)";
            cQueryFillDynGuiFunc = "fill_flat_room_surface_treatment_temp_table(id, ?, ?) ";
            // Starts with AND, so it extends a WHERE clause that already holds a condition; '0' is
            // compared as text.
            cDynRestriction = " AND id IN (SELECT id FROM room WHERE room_surface_treatment_type > '0')";
            cDynDataGroupName = "";
            cItemColumnModuleName = Language.Language.GetLang("LANG_ROOM");
            cTitle = Language.Language.GetLang("LANG_ROOM") + " / " + Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT");
            aOrderKeys = new __Array(new __Usual[] { "room_func_no" });
            oExporterType = ExporterType.RoomSurfaceTreatment;
        }
    }
}
