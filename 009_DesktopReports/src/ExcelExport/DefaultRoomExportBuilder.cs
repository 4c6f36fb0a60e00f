/*
 * Four builders each produce a built-in Excel export definition with a single page and a single
 * data source. The export, page and data source are linked both ways: the page points at the
 * export and the data source at the page, then the finished data source and page are placed into
 * their parents' lists at the end. The data source is named after the export, and its Columns are
 * id strings whose order is the sheet's column order. Room, room-template and template-occurrence
 * columns come from the injected property mapper as descriptor definitions, while the Midafen
 * columns are written as literal ids.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Office.ExcelExport.ExcelColumns;
using Languages;
using Desktop.Reports.CustomSources.Midafen;
using System.Linq;

namespace Desktop.Reports.ExcelExport
{
    using ExcelExport = Domain.ExcelExport;

    /// <summary>
    /// Builds the default room export: one pair of columns for each configured room level, then a
    /// fixed set of room columns.
    /// </summary>
    public class DefaultRoomExportBuilder
    {
        /// <summary>
        /// Supplies both the property mapper used to find room properties and the descriptors that
        /// turn them into column definitions.
        /// </summary>
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<Room> builder;
        /// <summary>
        /// Only the number of RoomLevelNames is used, to decide how many level column pairs are
        /// emitted.
        /// </summary>
        private readonly IRoomPropertyMapperSettings roomPropertyMapperSettings;

        public DefaultRoomExportBuilder(
            IItemPropertyMapperAttributeDescriptorBuilder<Room> builder,
            IRoomPropertyMapperSettings roomPropertyMapperSettings
            )
        {
            this.builder = builder;
            this.roomPropertyMapperSettings = roomPropertyMapperSettings;
        }

        /// <summary>
        /// Returns a new export object graph on each call, so callers can change it without
        /// affecting later builds.
        /// </summary>
        public ExcelExport Build()
        {
            // The export name is localized through Language.GetLang and then copied into the data
            // source name below.
            ExcelExport export = new BuiltInExcelExport() { Name = Language.GetLang("LANG_ROOMS") };

            // One page at position 1, starting at row 1 and column 1, with a localized sheet name.
            ExcelExportPage page = new ExcelExportPage()
            {
                Export = export,
                Position = 1,
                IsEditable = true,
                StartingRow = 1,
                StartingColumn = 1,
                SheetName = Language.GetLang("LANG_SHEET")
            };

            ExcelExportDataSource dataSource = new ExcelExportDataSource()
            {
                Page = page,
                IsEditable = true,
                TargetTypeName = NameToTypeMapping.GetNameForType<Room>(),
                Name = export.Name,
            };

            var propertyMapper = builder.PropertyMapper;

            var roomColumns = new List<IExcelColumn>();
            
            // The zero-based counter forms the property ids, so the first level maps to
            // room_function_0_*, the second to room_function_1_*, and so on.
            var index = 0;
            // With three level names this adds six columns (room_function_0_no,
            // room_function_0_name through room_function_2_name), which go before the seven fixed
            // columns for 13 in total.
            foreach (RoomFunctionStructureName structureName in this.roomPropertyMapperSettings.RoomLevelNames)
            {
                // Level properties are found by a generated string id with a recursive lookup,
                // because they are not reachable through a typed lambda.
                roomColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetPropertyRecursiveById($"room_function_{index}_no"))));
                roomColumns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetPropertyRecursiveById($"room_function_{index}_name"))));
                index++;
            }

            // These fixed columns always follow the level columns; RDS status is the only one
            // found by id rather than by a property expression.
            roomColumns.AddRange(new[]
            {
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((Room x) => x.RoomFunctionNumber))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((Room x) => x.Name))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((Room x) => x.Description))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((Room x) => x.Number))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((Room x) => x.ProgramArea))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((Room x) => x.DesignedArea))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetPropertyRecursiveById(RoomPropertyMapperIds.RdsStatus))),
            });

            // Each column is reduced to its Definition id, keeping list order, which becomes the
            // sheet column order.
            dataSource.Columns = roomColumns.Select(x => x.Definition).ToArray();

            // Attaching the lists last closes the two-way links set up in the initializers above.
            page.DataSources = new List<ExcelExportDataSource>() { dataSource };
            export.Pages = new List<ExcelExportPage>() { page };

            return export;
        }
    }

    /// <summary>
    /// Builds the default room-template export with four fixed columns: function number, name,
    /// description and program area.
    /// </summary>
    public class DefaultRoomTemplateExportBuilder
    {
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<RoomTemplate> builder;

        public DefaultRoomTemplateExportBuilder(IItemPropertyMapperAttributeDescriptorBuilder<RoomTemplate> builder)
        {
            this.builder = builder;
        }

        /// <summary>
        /// Same page and data source layout as the room export, but with TargetTypeName set to
        /// RoomTemplate and no level columns.
        /// </summary>
        public ExcelExport Build()
        {
            ExcelExport export = new BuiltInExcelExport() { Name = Language.GetLang("LANG_STANDARD_ROOMS") };

            ExcelExportPage page = new ExcelExportPage()
            {
                Export = export,
                Position = 1,
                IsEditable = true,
                StartingRow = 1,
                StartingColumn = 1,
                SheetName = Language.GetLang("LANG_SHEET")
            };

            ExcelExportDataSource dataSource = new ExcelExportDataSource()
            {
                Page = page,
                IsEditable = true,
                TargetTypeName = NameToTypeMapping.GetNameForType<RoomTemplate>(),
                Name = export.Name,
            };

            var propertyMapper = builder.PropertyMapper;

            var columns = new List<IExcelColumn>()
            {
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((RoomTemplate x) => x.RoomFunctionNumber))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((RoomTemplate x) => x.Name))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((RoomTemplate x) => x.Description))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((RoomTemplate x) => x.ProgramArea))),
            };

            dataSource.Columns = columns.Select(x => x.Definition).ToArray();

            page.DataSources = new List<ExcelExportDataSource>() { dataSource };
            export.Pages = new List<ExcelExportPage>() { page };

            return export;
        }
    }

    /// <summary>
    /// Builds the export of template occurrences, where each row shows its room template and
    /// article next to the quantity.
    /// </summary>
    public class DefaultTemplateOccurrenceExportBuilder
    {
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<TemplateOccurrence> builder;
        /// <summary>
        /// Read at build time to decide whether the price column is included.
        /// </summary>
        private readonly IUserPermission userPermission;

        public DefaultTemplateOccurrenceExportBuilder(
            IItemPropertyMapperAttributeDescriptorBuilder<TemplateOccurrence> builder,
            IUserPermission userPermission
            )
        {
            this.builder = builder;
            this.userPermission = userPermission;
        }

        public ExcelExport Build()
        {
            BuiltInExcelExport export = new BuiltInExcelExport() { Name = Language.GetLang("LANG_EQUIPMENT_IN_STANDARD_ROOM") };
            
            ExcelExportPage page = new ExcelExportPage()
            {
                Export = export,
                Position = 1,
                IsEditable = true,
                StartingRow = 1,
                StartingColumn = 1,
                SheetName = Language.GetLang("LANG_SHEET")
            };

            ExcelExportDataSource dataSource = new ExcelExportDataSource()
            {
                Page = page,
                IsEditable = true,
                TargetTypeName = NameToTypeMapping.GetNameForType<TemplateOccurrence>(),
                Name = export.Name,
            };

            var propertyMapper = builder.PropertyMapper;

            // These paths go through the RoomTemplate and Article navigation properties, so the
            // columns show related-item values instead of the occurrence's own fields.
            var columns = new List<IExcelColumn>()
            {
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((TemplateOccurrence x) => x.RoomTemplate.RoomFunctionNumber))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((TemplateOccurrence x) => x.RoomTemplate.Name))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((TemplateOccurrence x) => x.Article.Number))),
                new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((TemplateOccurrence x) => x.Article.Name)))
            };

            // With CanSeePrice the sheet has six columns, with Price fifth; without it there are
            // five, and Quantity moves up to fifth.
            if (this.userPermission.CanSeePrice)
            {
                columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((TemplateOccurrence x) => x.Article.Price))));
            }

            // Quantity is added after the optional price so that it is always the last column.
            columns.Add(new ExcelColumn(builder.GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty((TemplateOccurrence x) => x.Quantity))));

            dataSource.Columns = columns.Select(x => x.Definition).ToArray();

            page.DataSources = new List<ExcelExportDataSource>() { dataSource };
            export.Pages = new List<ExcelExportPage>() { page };

            return export;
        }
    }

    /// <summary>
    /// Has no dependencies, because its columns are fixed id strings and not looked up through a
    /// property mapper.
    /// </summary>
    public class DefaultMidafenExportBuilder
    {
        public ExcelExport Build()
        {
            ExcelExport export = new BuiltInExcelExport() { Name = Language.GetLang("LANG_MIDAFEN") };

            ExcelExportPage page = new ExcelExportPage()
            {
                Export = export,
                Position = 1,
                IsEditable = true,
                StartingRow = 1,
                StartingColumn = 1,
                SheetName = Language.GetLang("LANG_SHEET")
            };

            // Unlike the other builders, the target type here is MidafenSystemOrComponent, which
            // is the type that the literal column ids below must belong to.
            ExcelExportDataSource dataSource = new ExcelExportDataSource()
            {
                Page = page,
                IsEditable = true,
                TargetTypeName = NameToTypeMapping.GetNameForType<MidafenSystemOrComponent>(),
                Name = export.Name,
            };

            // These ids are stored as they stand and must match the column definitions known for
            // MidafenSystemOrComponent; their order is the sheet column order.
            dataSource.Columns = new string[]
            {
                "s|sys_class",
                "s|number",
                "s|item_name",
                "s|description",
                "s|location_description",
                "s|quantity",
                "s|quantity_unit",
                "s|room_id_room_func_no",
                "s|room_id_arcitect_no",
                "s|room_id_user_room_no",
                "s|contract_no",
                "s|contract_name",
                "s|ns3420_code",
                "s|ns3420_text",
                "s|standard_comp_name",
                "s|product_name",
                "s|alternative_no",
                "s|manufacturer_name",
                "s|supplier_name",
            };

            // The same two-way linking as the other builders, done after Columns is set.
            page.DataSources = new List<ExcelExportDataSource>() { dataSource };
            export.Pages = new List<ExcelExportPage>() { page };

            return export;
        }
    }
}
