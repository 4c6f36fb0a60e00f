/*
 * Holds one sheet of an Excel export: its name, the row and column where its data starts, its
 * position among the sheets, and the owning export through ExcelExportId.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain
{
    public class ExcelExportPage : DbParametricItem
    {
        public ExcelExportPage()
        {
        }

        public int Id { get; set; }

        public string SheetName { get; set; }

        public int ExcelExportId { get; set; }

        public int StartingRow { get; set; }

        public int StartingColumn { get; set; }

        public int Position { get; set; }

        /// <summary>
        /// ExcelExportPageMapper binds no column to IsEditable, DataSources or Export.
        /// </summary>
        public bool IsEditable { get; set; }

        public IList<ExcelExportDataSource> DataSources { get; set; }

        public ExcelExport Export { get; set; }
    }
}
