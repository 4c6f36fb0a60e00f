/*
 * Supplies the predefined Excel exports a user may see and the empty exports offered to them, and
 * also builds the room-function export. DefaultExportsService checks one read permission for each
 * group of builders and yields the built exports lazily. Each builder is wrapped in Lazy, so it is
 * only created when enumeration reaches its group. DefaultFunctionExportBuilder follows the same
 * pattern of export, page, data source and columns as the other builders, here for RoomLevel with
 * four fixed columns and no permission checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM.Property;
using Integration.Office.ExcelExport.ExcelColumns;
using Languages;

namespace Desktop.Reports.ExcelExport
{
    public class DefaultExportsService
    {
        private readonly IUserPermission userPermission;
        /// <summary>
        /// Lazy defers creating each builder until its Value is first read; after that, Value
        /// returns the same instance on every later enumeration.
        /// </summary>
        private readonly Lazy<DefaultRoomExportBuilder> roomExportBuilder;
        private readonly Lazy<DefaultRoomTemplateExportBuilder> roomTemplateExportBuilder;
        private readonly Lazy<DefaultFunctionExportBuilder> functionBuilder;
        private readonly Lazy<DefaultArticleExportBuilder> articleBuilder;
        private readonly Lazy<DefaultOccurrenceExportBuilder> occurrenceBuilder;
        private readonly Lazy<DefaultTemplateOccurrenceExportBuilder> templateOccurrenceBuilder;
        private readonly Lazy<DefaultExistingArticleExportBuilder> existingEquipmentBuilder;
        private readonly Lazy<DefaultMidafenExportBuilder> midafenBuilder;
        private readonly EmptyExcelExportFactory emptyExcelExportFactory;

        public DefaultExportsService(IUserPermission userPermission, Lazy<DefaultRoomExportBuilder> roomExportBuilder,  Lazy<DefaultRoomTemplateExportBuilder> roomTemplateExportBuilder, Lazy<DefaultFunctionExportBuilder> functionBuilder, Lazy<DefaultArticleExportBuilder> articleBuilder, Lazy<DefaultOccurrenceExportBuilder> occurrenceBuilder, Lazy<DefaultTemplateOccurrenceExportBuilder> templateOccurrenceBuilder, Lazy<DefaultExistingArticleExportBuilder> existingEquipmentBuilder, Lazy<DefaultMidafenExportBuilder> midafenBuilder, EmptyExcelExportFactory emptyExcelExportFactory)
        {
            this.userPermission = userPermission;
            this.roomExportBuilder = roomExportBuilder;
            this.roomTemplateExportBuilder = roomTemplateExportBuilder;
            this.functionBuilder = functionBuilder;
            this.articleBuilder = articleBuilder;
            this.occurrenceBuilder = occurrenceBuilder;
            this.templateOccurrenceBuilder = templateOccurrenceBuilder;
            this.existingEquipmentBuilder = existingEquipmentBuilder;
            this.midafenBuilder = midafenBuilder;
            this.emptyExcelExportFactory = emptyExcelExportFactory;
        }

        /// <summary>
        /// As an iterator, this method runs nothing until its result is enumerated, so permissions
        /// are checked at enumeration time and again on each new enumeration, and Build produces
        /// fresh exports every time. The order is room exports, then equipment exports, then the
        /// Tdb export, up to eight in all; for example, a user with only equipment read rights gets
        /// four exports: article, occurrence, template occurrence and existing equipment.
        /// </summary>
        public IEnumerable<Domain.ExcelExport> GetDefaultPredefinedExports()
        {
            // A single room read check gates all three room-related exports, so a user gets either
            // all three or none.
            if (userPermission.RoomRights.HasReadPermission())
            {
                yield return roomExportBuilder.Value.Build();
                yield return roomTemplateExportBuilder.Value.Build();
                yield return functionBuilder.Value.Build();
            }
            if (userPermission.EquipmentRights.HasReadPermission())
            {
                yield return articleBuilder.Value.Build();
                yield return occurrenceBuilder.Value.Build();
                yield return templateOccurrenceBuilder.Value.Build();
                yield return existingEquipmentBuilder.Value.Build();
            }
            if (userPermission.TdbRights.HasReadPermission())
            {
                yield return midafenBuilder.Value.Build();
            }
        }

        /// <summary>
        /// Delegates entirely to the factory and passes it the same permission object used above.
        /// </summary>
        public IEnumerable<Domain.ExcelExport> GetAllAvailableEmptyExports()
        {
            return emptyExcelExportFactory.GetForUser(userPermission);
        }
    }

    /// <summary>
    /// Builds the room-function export for RoomLevel; unlike the equipment builders, it takes no
    /// permission object, so every call yields the same four columns.
    /// </summary>
    public class DefaultFunctionExportBuilder
    {
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<RoomLevel> builder;

        public DefaultFunctionExportBuilder(IItemPropertyMapperAttributeDescriptorBuilder<RoomLevel> builder)
        {
            this.builder = builder;
        }

        public Domain.ExcelExport Build()
        {
            // The name comes from a single translation key, not from the type-name mapping that
            // the data source uses for TargetTypeName.
            var result = new BuiltInExcelExport
            {
                Name = Language.GetLang("LANG_ROOM_FUNCTIONS"),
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
                TargetTypeName = NameToTypeMapping.GetNameForType<RoomLevel>(),
                Name = result.Name
            };
            var propertyMapper = builder.PropertyMapper;
            // The column order is FullNumber, Number, Name, Color, and the Columns array below
            // keeps that order.
            var excelColumns = new List<IExcelColumn>
            {
                new ExcelColumn (builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty<string>(x => x.FullNumber))),
                new ExcelColumn (builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty<string>(x => x.Number))),
                new ExcelColumn (builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty<string>(x => x.Name))),
                new ExcelColumn (builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty<string>(x => x.Color))),
            };
            dataSource.Columns = excelColumns.Select(x => x.Definition).ToArray();

            // Attaching the children last completes the two-way links between the export, the page
            // and the data source.
            page.DataSources = new List<ExcelExportDataSource> {dataSource};
            result.Pages = new List<ExcelExportPage> {page};

            return result;
        }
    }
}
