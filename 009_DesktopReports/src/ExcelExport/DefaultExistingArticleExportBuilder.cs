/*
 * Assembles the predefined Excel export definition for ExistingEquipment records as one export
 * holding one editable sheet with one editable data source. Its columns are resolved through the
 * injected descriptor builder. Build first creates the export, the page and the data source,
 * linking each child to its parent. It then fills the column list and finally attaches the data
 * source to the page and the page to the export. The user's price permission decides whether the
 * two price columns are included, so the column count differs from user to user.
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
    public class DefaultExistingArticleExportBuilder
    {
        /// <summary>
        /// Resolves ExistingEquipment properties into attribute descriptors; its PropertyMapper
        /// turns lambdas into the property objects that are handed back to it.
        /// </summary>
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<ExistingEquipment> builder;
        /// <summary>
        /// CanSeePrice is read inside each Build call rather than captured in the constructor.
        /// </summary>
        private readonly IUserPermission userPermission;

        public DefaultExistingArticleExportBuilder(IItemPropertyMapperAttributeDescriptorBuilder<ExistingEquipment> builder, IUserPermission userPermission)
        {
            this.builder = builder;
            this.userPermission = userPermission;
        }


        /// <summary>
        /// Each call returns a newly built object graph; nothing is cached between calls.
        /// </summary>
        public Domain.ExcelExport Build()
        {
            // The export name is the translated plural name for ExistingEquipment, and it is
            // reused below as the data source name.
            var result = new BuiltInExcelExport
            {
                Name = NameToTypeMapping.GetTranslatedPluralNameForType<ExistingEquipment>(),
            };

            // Position, StartingRow and StartingColumn are all 1, so this single page comes first
            // and starts at row 1, column 1.
            var page = new ExcelExportPage
            {
                Export = result,
                Position = 1,
                IsEditable = true,
                StartingRow = 1,
                StartingColumn = 1,
                SheetName = Language.GetLang("LANG_SHEET")
            };

            // TargetTypeName ties the data source to ExistingEquipment through the same name
            // mapping, and Name copies result.Name, so result must be initialised before this
            // point.
            var dataSource = new ExcelExportDataSource
            {
                Page = page,
                IsEditable = true,
                TargetTypeName = NameToTypeMapping.GetNameForType<ExistingEquipment>(),
                Name = result.Name
            };
            var propertyMapper = builder.PropertyMapper;

            // The order of the Add calls becomes the order of the Columns array; nested lambdas
            // such as x.Article.Number reach properties of the related article and room.
            var excelColumns = new List<IExcelColumn>();
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Name))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.RegistrationNumber))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Model))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Manufacturer))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Code))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Article.Number))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Article.Name))));
            // Without price visibility both price columns are skipped, so the array has 15 entries
            // instead of 17, and every column after the article name moves one place left.
            if (userPermission.CanSeePrice)
            {
                excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                    propertyMapper.GetProperty<decimal>(x => x.Article.Price))));
            }
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.CurrentBuilding))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.CurrentRoomLevel1))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.CurrentRoomLevel2))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.CurrentRoom))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Room.RoomFunctionNumber))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Room.Name))));
            // Status is requested as the ExistingEquipmentStatus enum rather than as a string.
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<ExistingEquipmentStatus>(x => x.Status))));
            excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                propertyMapper.GetProperty<string>(x => x.Comment))));
            // This equipment price column, like the article price above, only appears when the
            // user may see prices.
            if (userPermission.CanSeePrice)
            {
                excelColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(
                    propertyMapper.GetProperty<decimal>(x => x.Price))));
            }
            
           
            // Only each column's Definition is kept; the ExcelColumn wrappers are not used after
            // this projection.
            dataSource.Columns = excelColumns.Select(x => x.Definition).ToArray();

            // The children are attached last, which completes the two-way links set up when the
            // page and data source were created.
            page.DataSources = new List<ExcelExportDataSource> {dataSource};
            result.Pages = new List<ExcelExportPage> {page};

            return result;
        }
    }
}
