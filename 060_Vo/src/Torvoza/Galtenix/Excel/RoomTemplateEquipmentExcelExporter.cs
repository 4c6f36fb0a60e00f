/*
 * Sets up the template-equipment exporter for equipment in standard rooms. It passes a
 * StandardRoomExcelExporter to the base as the exporter for the rooms, and sets the title, sort
 * order and default columns.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Excel
{
    public class RoomTemplateEquipmentExcelExporter : TemplateEquipmentExcelExporter 
    {
        public RoomTemplateEquipmentExcelExporter(Project oProject, Vo.Library.IExcelWrapper oExcel, Domain.DynGui.WindowCache oDynDataCache)
            : base(oProject, oExcel, oDynDataCache, new StandardRoomExcelExporter(oProject, oExcel))
        {
            cTitle = Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM");

            aOrderKeys = new __Array(new __Usual[] {
                "r.room_func_no",
                "article.article_func_no",
                "ao.quantity_id"
            });

            oExporterType = ExporterType.RoomEquipment;

            DEFAULT_INCLUDED_COLUMNS = new string[] {
                "ao.quantity_id",
                "room_func_no",
                "room_name",
                "article_func_no",
                "article.name",
                "article.price",
                "ao.gross",
                "ao.net" };

            // Flags the dynamic-data attributes as built at construction, as the item-template
            // variant also does.
            lDynDataAttributesBuilt = true;
        }
    }
}
