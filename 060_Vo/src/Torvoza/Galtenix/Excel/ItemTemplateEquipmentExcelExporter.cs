/*
 * Sets up the template-equipment exporter for equipment in item templates. It passes an
 * ItemTemplateExcelExporter to the base as the exporter for the template items, and sets the
 * title, sort order and default columns.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Excel
{
    public class ItemTemplateEquipmentExcelExporter : TemplateEquipmentExcelExporter 
    {
        public ItemTemplateEquipmentExcelExporter(Project oProject, Vo.Library.IExcelWrapper oExcel, Domain.DynGui.WindowCache oDynDataCache)
            : base(oProject, oExcel, oDynDataCache, new ItemTemplateExcelExporter(oProject, oExcel))
        {
            cTitle = Languages.Language.GetLang("LANG_EQUIPMENT_IN_ITEM_TEMPLATE");

            aOrderKeys = new __Array(new __Usual[] {
                "r.room_func_no",
                "article.article_func_no",
                "ao.quantity_id"
            });

            oExporterType = ExporterType.ItemTemplateEquipment;

            // The defaults mix output aliases such as room_name with table-qualified expressions
            // such as ao.gross.
            DEFAULT_INCLUDED_COLUMNS = new string[] {
                "ao.quantity_id",
                "room_func_no",
                "room_name",
                "article_func_no",
                "article.name",
                "article.price",
                "ao.gross",
                "ao.net" };

            lDynDataAttributesBuilt = true;
        }


    }
}
