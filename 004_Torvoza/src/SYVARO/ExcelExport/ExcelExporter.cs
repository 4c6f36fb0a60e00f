using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Domain.Services.Filter.Serialization;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Excel;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using SYVARO.ExcelExport.Attributes;
using SYVARO.ExcelExport.ExcelColumns;
using SYVARO.ExcelExport.Domain.ExcelExport;

namespace SYVARO.ExcelExport
{
    /// <summary>
    /// this class will export a typed excel page into a given wrapper.
    /// </summary>
    internal class ExcelExporter<TItem> : IExporter
        where TItem : DbParametricItem, new()
    {
        private const int PageSize = 1000;
        private const int SortColumnCount = 3;
        private readonly IItemPropertyMapperFactory mapperFactory;
        private readonly Type exportType;
        private readonly DbItemMapperBuilderBase<TItem> builder;

        public ExcelExporter(ISqlExecuter executer, IProject project, IItemPropertyMapperFactory mapperFactory)
        {
            this.mapperFactory = mapperFactory;
            exportType = typeof (TItem);
            builder = new DbItemMapperBuilderFactory(executer, project).Get<TItem>();
        }

        /// <summary>
        /// exports the typed excel page into the given wrapper.
        /// </summary>
        public void Export(IExcelWrapper2 wrapper, ExcelExportDataSource dataSource, bool exportingToTemplateFile)
        {
            Export(wrapper, dataSource, exportingToTemplateFile, null, null);
        }

        public void Export(
            IExcelWrapper2 wrapper, ExcelExportDataSource source, bool exportingToTemplateFile, WeakEvent<int> chunkCountLoaded, WeakEvent currentChunkChanged)
        {
            IList<IExcelColumn> excelColumns = SerializedColumns.FromString<TItem>(source.Columns);
            if (excelColumns == null || !excelColumns.Any())
            {
                return;
            }

            int exportedRowCount;
            if (source.IsAttribute)
            {
                exportedRowCount = ExportAttributeData(wrapper, source, excelColumns, chunkCountLoaded, currentChunkChanged);
            }
            else
            {
                // The header is written only when the sheet does not exist yet. An existing or
                // template sheet keeps its own header, and the data then starts at StartingRow
                // unchanged.
                if (!wrapper.SheetExists(source.Page.SheetName))
                {
                    ApplyHeaderFormat(wrapper, source.Page, excelColumns, source.Page.StartingRow, source.Page.StartingColumn > 0 ? source.Page.StartingColumn : 1);
                    source.Page.StartingRow += 1;
                }

                IList<int> columnsWithFormulasIndices = new List<int>();
                if (exportingToTemplateFile)
                {
                    columnsWithFormulasIndices = wrapper.FindColumnsWithFormulas(
                    source.Page.SheetName, source.Page.StartingRow, source.Page.StartingColumn, excelColumns.Count);
                }

                if (columnsWithFormulasIndices.Any())
                {
                    List<PartialExcelExportPage> partialExcelExportPages = new List<PartialExcelExportPage>();
                    ExcelExportPage exportPage = source.Page.Clone();
                    foreach (int columnIndex in columnsWithFormulasIndices)
                    {
                        int realColumnIndex = source.Page.StartingColumn + columnIndex;
                        // Formula columns split the row into runs of plain columns. A run is added
                        // only when at least one plain column lies before the formula column.
                        // Example: StartingColumn 1, formulas at indices 2 and 3 give a run of
                        // columns 1-2, nothing between 3 and 4, and the next run starting at 5.
                        if (exportPage.StartingColumn != realColumnIndex && exportPage.StartingColumn < realColumnIndex)
                        {
                            int numberOfColumns = realColumnIndex - exportPage.StartingColumn;
                            partialExcelExportPages.Add(new PartialExcelExportPage(exportPage, numberOfColumns));
                        }

                        // The page is cloned again so the run just added keeps its own
                        // StartingColumn. The next run then starts right after the formula column,
                        // leaving it untouched.
                        exportPage = exportPage.Clone();
                        exportPage.StartingColumn = realColumnIndex + 1;
                    }

                    // The trailing run is measured against the page's starting column plus
                    // excelColumns.Count, the first sheet column past the exported range.
                    if (exportPage != null && exportPage.StartingColumn < (source.Page.StartingColumn + excelColumns.Count))
                    {
                        // Example: a page at column 1 with 10 columns and the next run starting
                        // at 8 give 1 + 10 - 8 = 3 columns.
                        int numberOfColumns = source.Page.StartingColumn + excelColumns.Count - exportPage.StartingColumn;
                        partialExcelExportPages.Add(new PartialExcelExportPage(exportPage, numberOfColumns));
                    }

                    exportedRowCount = ExportData(
                        wrapper,
                        source,
                        exportingToTemplateFile,
                        excelColumns.ToList(),
                        chunkCountLoaded,
                        currentChunkChanged,
                        partialExcelExportPages);
                }
                else
                {
                    exportedRowCount = ExportData(
                    wrapper, source, exportingToTemplateFile, excelColumns, chunkCountLoaded, currentChunkChanged);
                }

                
            }

            // StartingRow is moved past the exported rows, so a later source written to the same
            // page continues below this one.
            source.Page.StartingRow += exportedRowCount;
        }

        private static void PrefixStringValues(object[,] values, string[] columnFormats)
        {
            for (int row = 0; row < values.GetLength(0); row++)
            {
                for (int column = 0; column < values.GetLength(1); column++)
                {
                    // Only columns with format "C" get the prefix. An empty string or null is left
                    // as is.
                    if (columnFormats[column] == "C"
                        && values[row, column] is string
                        && !string.IsNullOrEmpty((string)values[row, column]))
                    {
                        // The leading apostrophe makes the spreadsheet keep the value as literal
                        // text instead of converting it to a number or date.
                        values[row, column] = "'" + values[row, column];
                    }
                }
            }
        }

        private static void ApplyHeaderFormat(
            IExcelWrapper2 writer, ExcelExportPage page, IEnumerable<IExcelColumn> excelColumns, int headerRow, int startingColumn)
        {
            List<string> rawColumnHeaders = excelColumns.Select(x => x.ToString()).ToList();
            
            string[,] headers = new string[1, rawColumnHeaders.Count];

            for (int i = 0; i < rawColumnHeaders.Count; i++)
            {
                headers[0, i] = rawColumnHeaders[i];
            }

            writer.CreateAndActivateSheet(page.SheetName);
            writer.FillHeader(headers, true, true, true, 15, 1, 15, headerRow, startingColumn, true);
        }

        private int ExportData(
            IExcelWrapper2 writer,
            ExcelExportDataSource source,
            bool exportingToTemplateFile,
            IList<IExcelColumn> targetExcelColumns,
            WeakEvent<int> chunkCountLoaded,
            WeakEvent currentChunkChanged,
            IList<PartialExcelExportPage> partialPages = null)
        {
            DbFilter itemFilter;
            try
            {
                itemFilter = SerializedFilter.FromString(source.Filter).ToFactory(mapperFactory).GetFilterFor(exportType);
            }
            catch (Exception exception)
            {
                throw new ExcelWrapperException(
                    string.Format(Language.GetLang("LANG_DATA_SOURCE_FILTER_IS_INVALID"), source.Name, source.Page.SheetName, exception.Message));
            }

            int startColumn = source.Page.StartingColumn > 0 ? source.Page.StartingColumn : 1;
            int rowNo = source.Page.StartingRow > 0 ? source.Page.StartingRow : 1;

            int columnOffset = startColumn;

            List<DbAttributeDefinition> dbAttributeDefinitions = targetExcelColumns
                .SelectMany(x => x.AttributeDefinitions)
                .SelectMany(x => x.ToDbAttributes()).ToList();

            OrderByCollection orderByCollections = GetSortingAttributes(dbAttributeDefinitions);

            int totalCount = 0, limit = ExcelExporter<TItem>.PageSize, offset = 0;
            object[,] values = null;
            string[] formats = null;

            int total = builder.GetCount(itemFilter);

            // Integer division gives full pages only. Example: 2500 items report 2 chunks, while
            // the loop runs 3 times.
            chunkCountLoaded?.Fire( total / PageSize );

            // This is a do-while, so at least one query and one write happen even when the count
            // is zero.
            do
            {
                currentChunkChanged?.Fire();
                IList<TItem> itemData = builder.GetItems(dbAttributeDefinitions, itemFilter, limit, offset, orderByCollections);

                int currentCount = itemData.Count;

                totalCount += currentCount;
                // The offset moves by a full page rather than by currentCount, so it matches the
                // limit passed to GetItems.
                offset += ExcelExporter<TItem>.PageSize;

                // The row count comes from the first column's values. Every other column is
                // expected to return no more rows than that, or the copy below would run past the
                // array.
                int rowSize = targetExcelColumns.First().Values(itemData).Count;

                // The same buffer is reused while its size is unchanged. Usually only the last,
                // shorter chunk allocates a new one.
                values = RecycleArray(values, rowSize, targetExcelColumns.Count);

                for (int columnIndex = 0; columnIndex < targetExcelColumns.Count; columnIndex++)
                {
                    List<object> columnData = targetExcelColumns[columnIndex].Values(itemData).AsList();

                    for (int j = 0; j < columnData.Count; j++)
                    {
                        values[j, columnIndex] = columnData[j];
                    }
                }

                // For a template file the template's own formats are kept. The formats are
                // applied, and the strings prefixed, only for a new file.
                if (!exportingToTemplateFile)
                {
                    formats = targetExcelColumns.Select(c => c.Format).ToArray();
                    // The column offsets passed to the writer are zero-based, hence columnOffset -
                    // 1.
                    writer.FormatColumns(formats, rowNo, columnOffset - 1, values.GetLength(0));
                    PrefixStringValues(values, formats);
                }

                if (partialPages == null || !partialPages.Any())
                {
                    writer.FillData(source.Page.SheetName, values, rowNo, columnOffset - 1);
                }
                else
                {
                    int totalRows = values.GetLength(0);

                    foreach (PartialExcelExportPage partialPage in partialPages)
                    {
                        object[,] value = new object[totalRows, partialPage.NumberOfColumns];
                        for (int column = 0; column < partialPage.NumberOfColumns; column++)
                        {
                            for (int row = 0; row < totalRows; row++)
                            {
                                // IndexOfFirstColumnInRange, less the page's own column offset,
                                // picks the run's slice out of the full row buffer, so the formula
                                // columns between runs are never written.
                                value[row, column] = values[row, partialPage.IndexOfFirstColumnInRange - (columnOffset - 1) + column];
                            }
                        }

                        writer.FillData(source.Page.SheetName, value, rowNo, partialPage.ExportPage.StartingColumn - 1);
                        // The buffer is cleared after every chunk so that a shorter last chunk
                        // cannot leave rows from the previous one in a reused array.
                        Array.Clear(value, 0, value.Length);
                    }
                }

                if (!exportingToTemplateFile)
                {
                    writer.FormatColorCells(formats, values, rowNo, columnOffset - 1);
                }

                // Same reason: a shorter last chunk must not carry old rows over from the previous
                // chunk.
                Array.Clear(values, 0, values.Length);
                rowNo += currentCount;
            } while (offset < total);
            return totalCount;
        }

        private OrderByCollection GetSortingAttributes(IEnumerable<DbAttributeDefinition> dbAttributeDefinitions)
        {
            OrderByCollection orderByCollection = new OrderByCollection();
            // Sorting uses at most the first three selected attributes, ascending. It gives a
            // stable order for offset paging only as far as those attributes make rows unique.
            var addAttributes = dbAttributeDefinitions.Take(SortColumnCount)
                .Select(col => new OrderByDescription(col.StringId, OrderByDirection.Ascending));
            orderByCollection.AddRange(addAttributes);
            return orderByCollection;
        }

        private object[,] RecycleArray(object[,] array, int newRowCount, int newColumnCount)
        {
            // The array is reused only on an exact match of both dimensions. Any other size gets a
            // fresh array.
            if (array != null && array.GetLength(0) == newRowCount && array.GetLength(1) == newColumnCount)
            {
                return array;
            }
            return new object[newRowCount, newColumnCount];
        }

        private int ExportAttributeData(IExcelWrapper2 writer, ExcelExportDataSource source, IList<IExcelColumn> excelColumns,
            WeakEvent<int> chunkCountLoaded, WeakEvent currentChunkChanged)
        {
            int rowNo = source.Page.StartingRow > 0 ? source.Page.StartingRow : 1;
            int startColumn = source.Page.StartingColumn > 0 ? source.Page.StartingColumn : 1;
            
            ExcelExportDataSource referenceExcelExportDataSource = DbItemMapperBuilder.Create<ExcelExportDataSource>().GetItem(source.ReferenceDataSourceId);
            // The reference sheet is looked up through the reference data source's page. First()
            // throws when no such page exists.
            ExcelExportPage referenceSheet = DbItemMapperBuilder.Create<ExcelExportPage>().GetItemsDefaultAttributes(new DbFilter($"id IN (select excel_export_page_id FROM excel_export_data_source WHERE id = {referenceExcelExportDataSource.Id})")).First();
            IDbItemMapper<TItem> dbItemMapper = DbItemMapperManager.GetInstance<TItem>();
            // The mapper must define exactly one key attribute, or Single throws.
            DbValueAttributeDefinition keyDefinition = dbItemMapper.ValueAttributes.OfType<DbValueAttributeDefinition>().Single(x => x.IsKey);
            DbAttributeDefinition sheetReference = dbItemMapper.ValueAttributes.FirstOrDefault(x => x.StringId == source.ReferenceColumn);
            if (sheetReference == null)
            {
                throw new ExcelWrapperException(string.Format(
                    Language.GetLang("LANG_COULD_NOT_FIND_KEY_COLUMN"), source.Name, source.Page.SheetName, source.ReferenceColumn));
            }
            // The rows exported are selected by the reference source's filter, not this source's,
            // so the attribute sheet lines up with the reference sheet.
            DbFilter itemFilter = SerializedFilter.FromString(referenceExcelExportDataSource.Filter).ToFactory(mapperFactory).GetFilterFor(exportType);

            IEnumerable<AttributeDefinition> selectedAttribues = excelColumns.SelectMany(x => x.AttributeDefinitions);
            // Dynamic-field attributes are not read through the mapper. They are loaded separately
            // through DynamicAttributesService, and any column using one is left out of the
            // standard data.
            List<RelatedDbAttributeDefinitionProxy> dynamicDefinitions = selectedAttribues
                .OfType<RelatedDbAttributeDefinitionProxy>()
                .Where(x => DynFieldIdentifier.FromAttribute(x) != null).AsList();
            List<IExcelColumn> nonDynamicColumns = excelColumns
                .Where(x => x.AttributeDefinitions.All(y => !dynamicDefinitions.Contains(y))).AsList();

            int offset = 0;
            int rowCount;
            int exportedRowCount = 0;
            int total = builder.GetCount(itemFilter);

            chunkCountLoaded?.Fire( total / PageSize );

            do
            {
                currentChunkChanged?.Fire();
                IList<TItem> itemData = GetData(keyDefinition, sheetReference, nonDynamicColumns, itemFilter, PageSize, offset);
                rowCount = itemData.Count;
                // The offset here advances by rows actually read. The loop stops after the first
                // chunk that is shorter than PageSize, so an exact multiple of PageSize costs one
                // extra, empty query.
                offset += rowCount;

                IDictionary<string, IList<StandardDataColumn>> standardData = ExtractStandardData(itemData, keyDefinition, nonDynamicColumns);
                IDictionary<string, IList<DynamicDataColumn>> dynData;
                IDictionary<string, LogData> logData;
                GetAdditionalData(itemData, keyDefinition, referenceExcelExportDataSource, dynamicDefinitions, out dynData, out logData);
                // Keys are the string form of the key attribute and must be unique in a chunk,
                // otherwise ToDictionary throws. A null reference value becomes an empty string.
                AttributeSheetWriter writer1 = new AttributeSheetWriter(itemData.ToDictionary(x => x.GetAttribute(keyDefinition).Value.ToString(),
                    x => (x.GetAttribute(sheetReference).Value ?? string.Empty).ToString()),
                    dynData, standardData, logData, referenceSheet.SheetName);
                writer.FormatColumns(writer1.ColumnFormats, rowNo, startColumn - 1, writer1.RowCount);
                PrefixStringValues(writer1.Result, writer1.ColumnFormats);
                writer.FillData(source.Page.SheetName, writer1.Result, rowNo, startColumn - 1);
                exportedRowCount += writer1.RowCount;
                rowNo += writer1.RowCount;
            } while (rowCount >= PageSize);

            return exportedRowCount;
        }

        private Dictionary<string, IList<StandardDataColumn>> ExtractStandardData(IList<TItem> itemData, DbValueAttributeDefinition keyDefinition, IEnumerable<IExcelColumn> excelColumns)
        {
            // One entry per key. A duplicate key in the chunk throws here.
            Dictionary<string, IList<StandardDataColumn>> standardData = itemData.ToDictionary(
                    key => key.GetAttribute(keyDefinition).Value.ToString(),
                    value => (IList<StandardDataColumn>)new List<StandardDataColumn>());

            foreach (IExcelColumn column in excelColumns)
            {
                List<object> columnValues = column.Values(itemData).AsList();

                // This assumes Values returns one value per item in the same order as itemData.
                for (int i = 0; i < itemData.Count; i++)
                {
                    string key = itemData[i].GetAttribute(keyDefinition).Value.ToString();
                    standardData[key].Add(new StandardDataColumn(column, columnValues[i]));
                }
            }

            return standardData;
        }

        private IList<TItem> GetData(DbValueAttributeDefinition key, DbAttributeDefinition sheetReference,
            IEnumerable<IExcelColumn> nonDynamicColumns, DbFilter filter, int limit, int offset)
        {
            IEnumerable<DbAttributeDefinition> nonDynamicAttributes = nonDynamicColumns
                .SelectMany(x => x.AttributeDefinitions)
                .SelectMany(x => x.ToDbAttributes());
            // Union keeps the key and reference attributes first and drops duplicates when the
            // columns select them too.
            List<DbAttributeDefinition> attributeDefinitions = new[] { key, sheetReference }.Union(nonDynamicAttributes).ToList();
      
            return builder.GetItems(attributeDefinitions, filter, limit, offset, GetSortingAttributes(new DbAttributeDefinition[] { key })).AsList();
        }

        private void GetAdditionalData(IEnumerable<TItem> itemData, DbValueAttributeDefinition keyDefinition,
            ExcelExportDataSource reference, IList<RelatedDbAttributeDefinitionProxy> dynamicDefinitions,
            out IDictionary<string, IList<DynamicDataColumn>> dynData, out IDictionary<string, LogData> logData)
        {
            logData = null;
            dynData = null;
            // Dynamic values and change logs are loaded only for Article and Room, and only when
            // the chunk is not empty. Every other case gets empty dictionaries, so callers never
            // see null.
            if (exportType == typeof(Article) || exportType == typeof(Room))
            {
                List<string> excerptIdList = itemData.Select(x => x.GetAttribute(keyDefinition).Value.ToString()).ToList();
                if(excerptIdList.Count > 0)
                {
                    dynData = new DynamicAttributesService<TItem>(reference, dynamicDefinitions).GetDynamicValues(excerptIdList);
                    logData = new LogService<TItem>().GetLog(excerptIdList);
                }                
            }

            dynData = dynData ?? new Dictionary<string, IList<DynamicDataColumn>>();
            logData = logData ?? new Dictionary<string, LogData>();
        }
    }
}
