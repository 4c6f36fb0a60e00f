/*
 * Assembles the predefined Excel export for Occurrence records as one editable sheet with one data
 * source. Its columns begin with room identifiers, then article details, then the two quantities
 * and the equipment list type name. Build creates the export, the page and the data source and
 * links each child to its parent. It then gathers the columns and attaches the children at the
 * end. The user's price permission decides whether the article price column is present.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Domain;
using Infrastructure.ORM.Property;
using Integration.Office.ExcelExport.ExcelColumns;
using Languages;

namespace Desktop.Reports.ExcelExport
{
    public class DefaultOccurrenceExportBuilder
    {
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<Occurrence> builder;
        private readonly IUserPermission userPermission;

        public DefaultOccurrenceExportBuilder(IItemPropertyMapperAttributeDescriptorBuilder<Occurrence> builder, IUserPermission userPermission)
        {
            this.builder = builder;
            this.userPermission = userPermission;
        }


        public Domain.ExcelExport Build()
        {
            // The name joins two translated strings with " / ", and the same combined text becomes
            // the data source name below.
            var result = new BuiltInExcelExport
            {
                Name = Language.GetLang("LANG_EQUIPMENT_IN_ROOM") + " / " + Language.GetLang("LANG_OCCURRENCES"),
            };

            var page = new ExcelExportPage
            {
                Export = result,
                Position = 1,
                IsEditable = true,
                StartingRow = 1,
                StartingColumn = 1,
                SheetName = Language.GetLang("LANG_SHEET")
            };

            var dataSource = new ExcelExportDataSource
            {
                Page = page,
                IsEditable = true,
                TargetTypeName = NameToTypeMapping.GetNameForType<Occurrence>(),
                Name = result.Name
            };
            var propertyMapper = builder.PropertyMapper;

            // The x.Room and x.Article lambdas reach related records, so the room's function
            // number, number and name come first, followed by the article's number and name.
            var excelColumns = new List<IExcelColumn>();
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Room.RoomFunctionNumber))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Room.Number))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Room.Name))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Article.Number))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Article.Name))));
            // Without price visibility the array has 8 columns instead of 9, and Quantity moves
            // from seventh to sixth position.
            if (userPermission.CanSeePrice)
            {
                excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                    propertyMapper.GetProperty<decimal>(x => x.Article.Price))));
            }
            // Quantity and NetQuantity are requested as int, unlike the string columns around
            // them.
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<int>(x => x.Quantity))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<int>(x => x.NetQuantity))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.EquipmentListType.Name))));

            // Only the column definitions are stored in the data source, in the order they were
            // added.
            dataSource.Columns = excelColumns.Select(x => x.Definition).ToArray();

            page.DataSources = new List<ExcelExportDataSource> {dataSource};
            result.Pages = new List<ExcelExportPage> {page};

            return result;
        }
    }
}
