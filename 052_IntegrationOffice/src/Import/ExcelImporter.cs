/*
 * Opens an Excel workbook read-only through a wrapper, reads the rows of the active sheet that lie
 * in the columns the user mapped to attributes, and passes that table to an importer service to
 * create or update entities. A caller sets FilePath and opens the workbook with StartExcel or
 * SetActiveSheet. It may then locate the header with FindHeaderRow, call ReadSheet, and finish
 * with ImportSheet or UpdateSheet. The header row and the column range found by the private
 * helpers are kept in fields between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.Import;
using Integration.Concepts.Import.Data;
using Integration.Concepts.Import.Validators;
using Infrastructure.ORM;

namespace Integration.Office.Import
{
    public class ExcelImporter<TEntity> where TEntity : DbParametricItem, new()
    {
        private readonly IImporterService<TEntity> importerService;
        private readonly ICreateNewItemFactory createNewItemFactory;
        private readonly IWrapperForExcel wrapperForExcel;

        /// <summary>
        /// Zero until FindHeaderRow finds a row; it is returned unchanged when no row qualifies.
        /// </summary>
        private int headerRowNumber;
        /// <summary>
        /// 1-based column bounds of the mapped columns; zero in fromColumn means no bound has been
        /// set yet.
        /// </summary>
        private int fromColumn;
        private int toColumn;

        public ExcelImporter(IImporterService<TEntity> importerService, ICreateNewItemFactory createNewItemFactory, IWrapperForExcel wrapperForExcel)
        {
            this.importerService = importerService;
            this.createNewItemFactory = createNewItemFactory;
            this.wrapperForExcel = wrapperForExcel;
            // Set before the wrapper ever starts, so the workbook it opens is not handed to the
            // user's control.
            this.wrapperForExcel.AllowUserControl = false;
        }

        public string FilePath { private get; set; }

        public void StartExcel(bool forceToStart = false)
        {
            // Without force, nothing happens if the workbook is already open or no path is set;
            // with force, a running instance is quit and the file is opened again.
            if (!forceToStart)
            {
                if (wrapperForExcel.IsStarted || string.IsNullOrEmpty(FilePath))
                {
                    return;
                }
            }
            else if (wrapperForExcel.IsStarted)
            {
                QuitExcel();
            }
            wrapperForExcel.SetFilePathToOpen(FilePath, readOnly: true);
            wrapperForExcel.StartExcel();
        }

        public void QuitExcel()
        {
            if (wrapperForExcel.IsStarted)
            {
                wrapperForExcel.Quit();
            }
        }

        public void SetActiveSheet(string sheetName)
        {
            // Opens the workbook first if it is not open yet, since a sheet is chosen inside an
            // open workbook.
            StartExcel();
            wrapperForExcel.SetActiveSheet(sheetName);
        }

        public string[] GetSheetNames()
        {
            return !string.IsNullOrEmpty(FilePath) ? wrapperForExcel.SheetNames : new string[0];
        }

        public int FindHeaderRow()
        {
            if (string.IsNullOrEmpty(FilePath))
            {
                return headerRowNumber;
            }

            // Scans rows 1 to 10 and takes the first whose cells in columns A and B are both
            // filled; e.g. if rows 1 and 2 are empty in B and row 3 holds values in A and B, the
            // header row is 3.
            for (int i = 1; i <= 10; i++)
            {
                var content = wrapperForExcel.ReadOneRow(i, 1, 2);

                if (content != null && content[0] != null && content[1] != null)
                {
                    headerRowNumber = i;
                    break;
                }
            }
            return headerRowNumber;
        }

        public object[] ReadRow(int rowNumber)
        {
            return wrapperForExcel.ReadOneRow(rowNumber, 1, wrapperForExcel.GetUsedColumns());
        }

        public DataTable ReadSheet(int startReadingFromRow, IEnumerable<ImportAttributesRowViewModel> importAttributesRowVms)
        {
            DataTable dataTable = new DataTable();

            // Only rows marked for import are validated, widen the range and are read.
            List<ImportAttributesRowViewModel> atts = importAttributesRowVms.Where(a => a.IsToImport).ToList();
            // If any marked column letter is invalid the result is an empty table; the validation
            // also flags each row view model so the view can show which column is wrong.
            if (!ValidateImportAttributes(atts) || !SetsTheColumnsRange(atts))
            {
                return dataTable;
            }

            // Reads the whole block from the leftmost to the rightmost marked column, so unmarked
            // columns lying between them come along too.
            var dt = wrapperForExcel.ReadMultipleRowsIntoDataTable(fromColumn, startReadingFromRow, toColumn, wrapperForExcel.GetUsedRows());
            var filteredDt = new DataTable();

            // Built once; every cell tested in the loop below is looked up in this list.
            IEnumerable<string> columnsToImport = atts.Select(a => a.ExcelColumn.ToUpperInvariant()).ToList();

            foreach (DataRow row in dt.Rows)
            {
                // Keeps only cells of marked columns; e.g. with C and F marked, the block C to F
                // is read and the D and E cells are dropped here. Case is ignored on both sides.
                var dataInRow = row.Data.Where(d => columnsToImport.Contains(d.Column.Column.ToUpperInvariant())).ToList();
                filteredDt.AddRow(new DataRow(row.RowNumber, dataInRow));
            }

            return filteredDt;
        }

        public ImportResult<TEntity> ImportSheet(DataTable dataTable, ImportConfiguration config, IImportSession<TEntity> importSession, IItemToSaveValidator<TEntity> itemToSaveValidator)
        {
            // A fresh logger per call; the service gets a factory delegate so it can create new
            // TEntity items as it needs them.
            return importerService.Import(dataTable, config, importSession, new ImportLogger(), () => createNewItemFactory.CreateNewItem<TEntity>(), itemToSaveValidator);
        }

        public ImportResult<TEntity> UpdateSheet(DataTable dataTable, UpdateConfiguration config, IImportSession<TEntity> importSession, IItemToSaveValidator<TEntity> itemToSaveValidator)
        {
            return importerService.Update(dataTable, config, importSession, new ImportLogger(), itemToSaveValidator);
        }

        private bool ValidateImportAttributes(IEnumerable<ImportAttributesRowViewModel> importAttributesRowVms)
        {
            var result = true;
            foreach (var importAttributesRowVm in importAttributesRowVms)
            {
                bool valid = ExcelWrapperBase.IsValidColumnId(importAttributesRowVm.ExcelColumn);
                // Every row is checked rather than stopping at the first failure, so all invalid
                // columns get flagged.
                result &= valid;

                importAttributesRowVm.IsExcelColumnValid = valid;
            }
            return result;
        }

        private bool SetsTheColumnsRange(IEnumerable<ImportAttributesRowViewModel> importAttributesRowVms)
        {
            foreach (var importAttributesRowVm in importAttributesRowVms)
            {
                int colNr = ExcelWrapperBase.ColumnNumberFromAddress(importAttributesRowVm.ExcelColumn);

                // The first column seen seeds both bounds; later ones only widen them.
                if (fromColumn == 0)
                {
                    fromColumn = toColumn = colNr;
                    continue;
                }

                fromColumn = Math.Min(fromColumn, colNr);
                toColumn = Math.Max(toColumn, colNr);
            }
            return true;
        }
    }
}
