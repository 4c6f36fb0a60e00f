/*
 * Writes database items of type TItem into spreadsheet sheets through an ISpreadSheetWriter,
 * reading them in batches of PageSize rows. Each export first resolves the column list, either
 * passed in or deserialized from a data source. It then builds the attribute definitions those
 * columns need, counts the matching items, and loops: fetch a sorted batch, copy the column values
 * into a two-dimensional array, then format and fill the target range. Data-source exports take
 * one of three paths: plain, split around template formula columns, or attribute-based through
 * AttributeSheetWriter. After each data-source export the page's StartingRow is moved past the
 * written rows, so the ExcelExportPage object carries the write position between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Domain;
using Domain.Services.Filter.Serialization;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Office.ExcelExport.Attributes;
using Integration.Office.ExcelExport.ExcelColumns;
using Languages;

namespace Integration.Office.ExcelExport
{
	/// <summary>
	/// One builder for TItem is created in the constructor and reused by every query; write
	/// positions live on the ExcelExportPage passed in, not on the exporter.
	/// </summary>
	internal class ExcelExporter<TItem> : IExporter where TItem : DbParametricItem, new()
	{
		/// <summary>
		/// Rows fetched per query, and also the unit used for chunk progress events.
		/// </summary>
		private const int PageSize = 1000;
		/// <summary>
		/// Only the first three attribute definitions become ascending sort keys, so every offset
		/// query uses the same order.
		/// </summary>
		private const int SortColumnCount = 3;
		private readonly IItemPropertyMapperFactory mapperFactory;
		private readonly Type exportType;
		private readonly DbItemBuilder<TItem> builder;
		private readonly IDbItemBuilderFactory builderFactory;
		private readonly SerializedColumns<TItem> serializer;
		private readonly ISqlExecuter sqlExecuter;

		public ExcelExporter(ISqlExecuter executer, IItemPropertyMapperFactory mapperFactory, IDbItemBuilderFactory builderFactory, SerializedColumns<TItem> serializer)
		{
			this.mapperFactory = mapperFactory;
			this.builderFactory = builderFactory;
			this.serializer = serializer;
			exportType = typeof(TItem);
			builder = this.builderFactory.Get<TItem>();
			sqlExecuter = executer;
		}

		/// <summary>
		/// Exports the specified excels column with the specified filter to .xlsx file designated by the wrapper
		/// </summary>
		public void Export(ISpreadSheetWriter wrapper, string title, IEnumerable<IExcelColumn> excelColumns, DbFilter filter)
		{
			// Materialized once because the columns are enumerated several times. An empty list
			// writes nothing, not even the title.
			var columns = excelColumns.ToList();
			if(!columns.Any())
			{
				return;
			}

			// The header goes on row 6 from column 1, and the data call below starts at row 7,
			// directly beneath it. This call also creates and activates the sheet, so it must run
			// before the texts are written.
			ApplyHeaderFormat(wrapper, Language.GetLang("LANG_SHEET"), columns, 6, 1);

			wrapper.FillText(title, 2, 24, true);
			wrapper.FillText(Language.GetLang("LANG_GENERATED_BY_GALTENIX"), 3, 14);
			// Invariant culture gives the same timestamp format whatever the user's locale.
			wrapper.FillText(DateTime.Now.ToString(CultureInfo.InvariantCulture), 4, 14);

			// Arguments are column 1 then row 7, because the signature takes the column before the
			// row.
			ExportDataNoDataSource(wrapper, Language.GetLang("LANG_SHEET"), 1, 7, columns, filter);
		}

		/// <summary>
		/// Exports the data of the specified data source to its sheet through the wrapper
		/// </summary>
		public void Export(ISpreadSheetWriter wrapper, ExcelExportDataSource dataSource, bool exportingToTemplateFile)
		{
			// Passes null events, so no progress is reported.
			Export(wrapper, dataSource, exportingToTemplateFile, null, null);
		}

		public void Export(ISpreadSheetWriter wrapper, ExcelExportDataSource source, bool exportingToTemplateFile, WeakEvent<int> chunkCountLoaded, WeakEvent currentChunkChanged)
		{
			var columns = serializer.FromString(source.Columns);
			// Null or empty deserialized columns leave both the sheet and the page's StartingRow
			// untouched.
			if(columns == null || !columns.Any())
			{
				return;
			}

			int numberOfRows;

			if(source.IsAttribute)
			{
				numberOfRows = ExportAttributeData(wrapper, source, columns, chunkCountLoaded, currentChunkChanged);
			}
			else
			{
				// Outside a template, the header is written at StartingRow and the row is advanced
				// so data starts beneath it. A template already has its header, so data goes at
				// StartingRow itself.
				if(!exportingToTemplateFile)
				{
					ApplyHeaderFormat(wrapper, source.Page.SheetName, columns, source.Page.StartingRow, source.Page.StartingColumn);
					source.Page.StartingRow++;
				}

				IList<int> indexOfColumnWithFormulas = new List<int>();
				if(exportingToTemplateFile)
				{
					// Template columns holding formulas at the data start row are found so data is
					// written around them. Their indexes are relative to StartingColumn.
					indexOfColumnWithFormulas = wrapper.FindColumnsWithFormulas(source.Page.SheetName, source.Page.StartingRow, source.Page.StartingColumn, columns.Count);
				}

				if(indexOfColumnWithFormulas.Any())
				{
					// Splits the data range into contiguous pieces between formula columns.
					// Example: StartingColumn 2, five columns, formulas at indexes 1 and 3 (sheet
					// columns 3 and 5). The pieces are column 2 with width 1, column 4 with width
					// 1, and, after the loop, column 6 with width 3 (7 minus (6 - 2)). That gives
					// five data columns in all.
					var partialPages = new List<PartialExcelExportPage>();

					var exportingPage = ClonePage(source.Page);
					foreach(var indexWithFormula in indexOfColumnWithFormulas)
					{
						var columnIndexWithFormula = source.Page.StartingColumn + indexWithFormula;
						// When a formula sits right at the current start, no empty piece is added;
						// only the start moves past it.
						if(exportingPage.StartingColumn != columnIndexWithFormula)
						{
							if(exportingPage.StartingColumn < columnIndexWithFormula)
							{
								var numberOfColumns = columnIndexWithFormula - exportingPage.StartingColumn;
								partialPages.Add(new PartialExcelExportPage(exportingPage, numberOfColumns));
							}
						}
						// Each piece keeps its own clone, so moving the start for the next piece
						// leaves pages already in the list unchanged.
						exportingPage = ClonePage(exportingPage);
						exportingPage.StartingColumn = columnIndexWithFormula + 1;
					}

					// Each skipped formula column moves StartingColumn one further right than the
					// data it holds, so partialPages.Count is subtracted to compare against the
					// page's starting column plus the data column count.
					if(exportingPage != null && (exportingPage.StartingColumn - partialPages.Count) < source.Page.StartingColumn + columns.Count)
					{
						int numberOfColumns = (source.Page.StartingColumn + columns.Count) - (exportingPage.StartingColumn - partialPages.Count);
						partialPages.Add(new PartialExcelExportPage(exportingPage, numberOfColumns));
					}
					numberOfRows = ExportData(wrapper, source, exportingToTemplateFile, columns.ToList(), chunkCountLoaded, currentChunkChanged, partialPages);
				}
				else
				{
					numberOfRows = ExportData(wrapper, source, exportingToTemplateFile, columns, chunkCountLoaded, currentChunkChanged);
				}
			}

			// Moves the shared page past the data rows, so a later data source on the same page is
			// written below this one. The header row was already counted above.
			source.Page.StartingRow += numberOfRows;
		}

		/// <summary>
		/// Copies the listed page fields into a new object, so StartingColumn can change without
		/// altering the source page.
		/// </summary>
		public ExcelExportPage ClonePage(ExcelExportPage org)
		{
			return new ExcelExportPage
			{
				Id = org.Id,
				SheetName = org.SheetName,
				ExcelExportId = org.ExcelExportId,
				StartingRow = org.StartingRow,
				StartingColumn = org.StartingColumn,
				Position = org.Position
			};
		}

		private static void ApplyHeaderFormat(ISpreadSheetWriter writer, 
											  string sheetName,
											  IEnumerable<IExcelColumn> excelColumns,
											  int headerRow,
											  int startingColumn)
		{
			// Captions come from each column's ToString and are packed into a one-row array, the
			// shape FillHeader takes.
			var columnNames = excelColumns.Select(x => x.ToString()).ToList();
			var header = new string[1, columnNames.Count];
			for(int i = 0; i < columnNames.Count; i++)
			{
				header[0, i] = columnNames[i];
			}

			writer.CreateAndActivateSheet(sheetName);
			writer.FillHeader(header, true, true, true, 20, 1, 15, headerRow, startingColumn, true);
		}

		private int ExportData(ISpreadSheetWriter writer,
							   ExcelExportDataSource source,
							   bool exportingToTemplateFile,
							   IList<IExcelColumn> targetExcelColumns,
							   WeakEvent<int> chunkCountLoaded,
							   WeakEvent currentChunkChanged,
							   IList<PartialExcelExportPage> partialPages = null)
		{
            DbFilter dbFilter;
            try
            {
                // A filter that can't be parsed or mapped to TItem is rethrown with the data
                // source and sheet names, keeping the inner message.
                dbFilter = SerializedFilter.FromString(source.Filter).ToFactory(mapperFactory).GetFilterFor(exportType);
            }
            catch (Exception e)
            {
                throw new ExcelWrapperException(string.Format(Language.GetLang("LANG_DATA_SOURCE_FILTER_IS_INVALID"), source.Name, source.Page.SheetName,
                    e.Message));
            }
            // Zero or negative positions fall back to 1, the first sheet row and column.
            var startingColumn = source.Page.StartingColumn > 0 ? source.Page.StartingColumn : 1;
			var startingRow = source.Page.StartingRow > 0 ? source.Page.StartingRow : 1;
			var columnIndex = startingColumn;
			var definitions = targetExcelColumns
				.SelectMany(x => x.AttributeDefinitions)
				.SelectMany(x => x.ToDbAttributes())
				.ToList();
			var order = GetSortingAttributes(definitions);

			var total = 0;
			var offset = 0;
			object[,] result = null;

			// The count is taken once before paging. Progress receives the integer quotient, so
			// 2500 items report 2.
			var count = builder.GetCount(dbFilter);
			chunkCountLoaded?.Fire(count / PageSize);

            // Runs at least once, so an empty result still formats and fills a zero-row range.
            // With 2500 items the offsets are 0, 1000 and 2000, and the loop stops once offset
            // reaches 3000.
            do
			{
				currentChunkChanged?.Fire();
				var items = builder.GetItems(definitions, dbFilter, PageSize, offset, order);
				var countBatch = items.Count;
				total += countBatch;
				offset += PageSize;
				// The array's row count follows how many values the first column yields for the
				// batch, not the item count.
				var dataCount = targetExcelColumns.First().Values(items).Count;
				// The array is reused while the batch size stays the same; a shorter last batch
				// gets a new one.
				result = RecycleArray(result, dataCount, targetExcelColumns.Count);
				for(var index = 0; index < targetExcelColumns.Count; index++)
				{
					var itemValuesList = targetExcelColumns[index].Values(items).AsList();
					for(var itemIndex = 0; itemIndex < itemValuesList.Count; itemIndex++)
					{
						result[itemIndex, index] = itemValuesList[itemIndex];
					}
				}

			    var formats = targetExcelColumns.Select(c => c.Format).ToArray();
                writer.FormatColumns(formats, startingRow, columnIndex, result.GetLength(0));

				try
				{
					// Without pieces, the whole block is written at the start column. Otherwise
					// each piece gets its slice of result at its own start column, leaving the
					// formula columns untouched.
					if(partialPages == null || !partialPages.Any())
					{
						writer.FillData(source.Page.SheetName, result, startingRow, columnIndex);
					}
					else
					{
						var numberOfRows = result.GetLength(0);

						for(var pageIndex = 0; pageIndex < partialPages.Count; pageIndex++)
						{
							var partialPage = partialPages[pageIndex];
							var partialResult = new object[numberOfRows, partialPage.NumberOfColumns];
							for(var columnIndexWPage = 0; columnIndexWPage < partialPage.NumberOfColumns; columnIndexWPage++)
							{
								for(var rowIndex = 0; rowIndex < numberOfRows; rowIndex++)
								{
									// Partial pages come from a list that skips one formula column
									// before each later page, so subtracting pageIndex and the
									// page's own column offset turns the sheet-based index back
									// into a position in result.
									partialResult[rowIndex, columnIndexWPage] = result[rowIndex, (partialPage.IndexOfFirstColumnInRange - pageIndex - (startingColumn - 1)) + columnIndexWPage];
								}
							}

							writer.FillData(source.Page.SheetName, partialResult, startingRow, partialPage.ExportPage.StartingColumn);
							Array.Clear(partialResult, 0, partialResult.Length);
						}
					}

					// Templates are not recolored; only newly created sheets get FormatColorCells.
					if(!exportingToTemplateFile)
					{
						writer.FormatColorCells(formats, result, startingRow, columnIndex);
					}
					
				}
				catch(System.Runtime.InteropServices.COMException e)
				{
					throw new ExcelWrapperException(Language.GetLang("LANG_COM_EXCEPTION_OCCURRED_WHEN_EXPORTING_TO_EXCEL"), e);
				}

				// Clearing before reuse means a column yielding fewer values in the next batch
				// leaves nulls rather than this batch's values.
				Array.Clear(result, 0, result.Length);
				// Rows advance by item count, which is also what total returns.
				startingRow += countBatch;
			} while(offset < count);
		
            return total;
		}
        
		/// <summary>
		/// Uses the same batching as ExportData, but with an already built filter. It has no
		/// progress events, no formula-column splitting and no COM wrapping, and cells are always
		/// color formatted.
		/// </summary>
		private int ExportDataNoDataSource(ISpreadSheetWriter writer,
										   string sheetName,
										   int startingColumn,
										   int startingRow,
										   IList<IExcelColumn> targetExcelColumns,
										   DbFilter dbFilter)
		{
			var excelStartingColumn = startingColumn > 0 ? startingColumn : 1;
			var excelStartingRow = startingRow > 0 ? startingRow : 1;
			var columnIndex = excelStartingColumn;
			var definitions = targetExcelColumns
				.SelectMany(x => x.AttributeDefinitions)
				.SelectMany(x => x.ToDbAttributes())
				.ToList();
			var order = GetSortingAttributes(definitions);

			var total = 0;
			var offset = 0;
			object[,] result = null;

			var count = builder.GetCount(dbFilter);
			do
			{
				var items = builder.GetItems(definitions, dbFilter, PageSize, offset, order);
				var countBatch = items.Count;
				total += countBatch;
				offset += PageSize;
				var dataCount = targetExcelColumns.First().Values(items).Count;
				result = RecycleArray(result, dataCount, targetExcelColumns.Count);
				for(var index = 0; index < targetExcelColumns.Count; index++)
				{
					var itemValuesList = targetExcelColumns[index].Values(items).AsList();
					for(var itemIndex = 0; itemIndex < itemValuesList.Count; itemIndex++)
					{
						result[itemIndex, index] = itemValuesList[itemIndex];
					}
				}
				var cellFormats = targetExcelColumns.Select(c => c.Format).ToArray();
				writer.FormatColumns(cellFormats, excelStartingRow, columnIndex, result.GetLength(0));

				writer.FillData(sheetName, result, excelStartingRow, columnIndex);
				writer.FormatColorCells(cellFormats, result, excelStartingRow, columnIndex);
				Array.Clear(result, 0, result.Length);
				excelStartingRow += countBatch;
			} while(offset < count);

			return total;
		}

		private OrderByCollection GetSortingAttributes(IEnumerable<DbAttributeDefinition> dbAttributeDefinitions)
		{
			var order = new OrderByCollection();
			// Take keeps the definitions' order, so the first column's attributes sort first. With
			// fewer than three definitions, all of them are used.
			var columns = dbAttributeDefinitions.Take(SortColumnCount).Select(col => new OrderByDescription(col.StringId, OrderByDirection.Ascending));
			order.AddRange(columns);
			return order;
		}

		/// <summary>
		/// Returns the same array only when both dimensions match; otherwise it allocates a fresh,
		/// empty one.
		/// </summary>
		private object[,] RecycleArray(object[,] array, int newRowCount, int newColumnCount)
		{
			if(array != null && array.GetLength(0) == newRowCount && array.GetLength(1) == newColumnCount)
			{
				return array;
			}

			return new object[newRowCount, newColumnCount];
		}

		/// <summary>
		/// Pages through items ordered by their key. Rows per batch come from AttributeSheetWriter,
		/// so the returned total counts sheet rows, not items.
		/// </summary>
		private int ExportAttributeData(ISpreadSheetWriter writer,
										ExcelExportDataSource source,
										IList<IExcelColumn> excelColumns,
										WeakEvent<int> chunkCountLoaded,
										WeakEvent currentChunkChanged)
		{
			int exportStartingRow = source.Page.StartingRow > 0 ? source.Page.StartingRow : 1;
			int startingColumn = source.Page.StartingColumn > 0 ? source.Page.StartingColumn : 1;
			// The filter and sheet name come from the referenced data source and its page, not
			// from this source. First throws if that page isn't found.
			var referenceSource = builderFactory.Get<ExcelExportDataSource>().GetItem(source.ReferenceDataSourceId);
			var referencePage = builderFactory.Get<ExcelExportPage>()
											  .GetItemsDefaultAttributes(new DbFilter($"id IN (select excel_export_page_id FROM excel_export_data_source WHERE id = {referenceSource.Id})"))
											  .First();
			IDbItemMapper<TItem> itemMapperManager = DbItemMapperManager.GetInstance<TItem>();
			// Single requires exactly one key value attribute on TItem and throws otherwise.
			DbValueAttributeDefinition keyDefinition = itemMapperManager.ValueAttributes.OfType<DbValueAttributeDefinition>().Single(x => x.IsKey);
			// ReferenceColumn must match an attribute StringId; a miss raises a localized error
			// naming the source, sheet and column.
			DbAttributeDefinition sheetReference = itemMapperManager.ValueAttributes.FirstOrDefault(x => x.StringId == source.ReferenceColumn);
			if(sheetReference == null)
			{
				throw new ExcelWrapperException(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_KEY_COLUMN"), source.Name, source.Page.SheetName, source.ReferenceColumn));
			}

			DbFilter dbFilter = SerializedFilter.FromString(referenceSource.Filter).ToFactory(mapperFactory).GetFilterFor(exportType);
			IEnumerable<AttributeDefinition> nonDynamicColumns = excelColumns.SelectMany(x => x.AttributeDefinitions);
			// Related attributes that resolve to a dynamic field identifier are fetched through
			// GetAdditionalData. Only columns using none of them take the standard value path.
			var dynamicDefinitions = nonDynamicColumns.OfType<RelatedDbAttributeDefinitionProxy>().Where(x => DynFieldIdentifier.FromAttribute(x) != null).AsList();
			var columns = excelColumns.Where(x => x.AttributeDefinitions.All(y => !dynamicDefinitions.Contains(y))).AsList();

			int offset = 0;
			int rowCount;
			int totalRowCount = 0;

			var totalItemsCount = builder.GetCount(dbFilter);
			chunkCountLoaded?.Fire(totalItemsCount / PageSize);
			do
			{
				currentChunkChanged?.Fire();
				var itemData = GetData(keyDefinition, sheetReference, columns, dbFilter, PageSize, offset);
				rowCount = itemData.Count;
				// Offset advances by the rows actually read, and the loop ends after a batch
				// shorter than PageSize. So 2000 items take a third query that returns nothing.
				offset += rowCount;
				var originalValues = ExtractStandardData(itemData, keyDefinition, columns);
				GetAdditionalData(itemData, keyDefinition, referenceSource, dynamicDefinitions, out var dynData, out var logData);
				// Maps each item key to its reference column value, with null becoming an empty
				// string. ToDictionary throws on a repeated key.
				var createAttributeSheet = new AttributeSheetWriter(itemData.ToDictionary(x => x.GetAttribute(keyDefinition).Value.ToString(), x => (x.GetAttribute(sheetReference).Value ?? string.Empty).ToString()),
																	dynData,
																	originalValues,
																	logData,
																	referencePage.SheetName);

				writer.FormatColumns(createAttributeSheet.ColumnFormats, exportStartingRow, startingColumn, createAttributeSheet.RowCount);
				writer.FillData(source.Page.SheetName, createAttributeSheet.Result, exportStartingRow, startingColumn);

				totalRowCount += createAttributeSheet.RowCount;
				exportStartingRow += createAttributeSheet.RowCount;
			} while(rowCount >= PageSize);

			return totalRowCount;
		}

		private Dictionary<string, IList<StandardDataColumn>> ExtractStandardData(IList<TItem> itemData, DbValueAttributeDefinition keyDefinition, IEnumerable<IExcelColumn> excelColumns)
		{
			// Builds one list per key, filled column by column. Values are read by position, so
			// each column's Values must return one value per item in itemData order.
			var originalValues = itemData.ToDictionary(key => key.GetAttribute(keyDefinition).Value.ToString(), value => (IList<StandardDataColumn>)new List<StandardDataColumn>());
			foreach(var column in excelColumns)
			{
				var columValues = column.Values(itemData).AsList();
				for(var index = 0; index < itemData.Count; index++)
				{
					var key = itemData[index].GetAttribute(keyDefinition).Value.ToString();
					originalValues[key].Add(new StandardDataColumn(column, columValues[index]));
				}
			}

			return originalValues;
		}

		private IList<TItem> GetData(DbValueAttributeDefinition key, DbAttributeDefinition sheetReference, IEnumerable<IExcelColumn> nonDynamicColumns, DbFilter filter, int limit, int offset)
		{
			IEnumerable<DbAttributeDefinition> definitions = nonDynamicColumns.SelectMany(x => x.AttributeDefinitions).SelectMany(x => x.ToDbAttributes());
			// The key and reference column are always fetched, even when no column asks for them;
			// Union drops repeats.
			var relevantDefinitions = new[] { key, sheetReference }.Union(definitions).ToList();
			// Sorting by the key alone gives the paging order.
			return builder.GetItems(relevantDefinitions, filter, limit, offset, GetSortingAttributes(new DbAttributeDefinition[] { key })).AsList();
		}

		private void GetAdditionalData(IEnumerable<TItem> itemData,
									   DbValueAttributeDefinition keyDefinition,
									   ExcelExportDataSource reference,
									   IList<RelatedDbAttributeDefinitionProxy> dynamicDefinitions,
									   out IDictionary<string, IList<DynamicDataColumn>> dynData,
									   out IDictionary<string, LogData> logData)
		{
			logData = null;
			dynData = null;
			// Only Article and Room exports query dynamic values and logs, and only when the batch
			// has keys. Every other case gets empty dictionaries, so callers never receive null.
			if(exportType == typeof(Article) || exportType == typeof(Room))
			{
				List<string> keys = itemData.Select(x => x.GetAttribute(keyDefinition).Value.ToString()).ToList();
				if(keys.Count > 0)
				{
					dynData = new DynamicAttributesService<TItem>(reference, dynamicDefinitions, sqlExecuter).GetDynamicValues(keys);
					logData = new LogService<TItem>(sqlExecuter).GetLog(keys);
				}
			}

			dynData = dynData ?? new Dictionary<string, IList<DynamicDataColumn>>();
			logData = logData ?? new Dictionary<string, LogData>();
		}
	}
}
