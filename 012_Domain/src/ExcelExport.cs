/*
 * Holds one Excel export definition as a plain data object: its ids, name, format, optional
 * template bytes, sharing and editing flags, its creator and its pages.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain
{
    public class ExcelExport : DbParametricItem
    {
        public int Id { get; set; }

        public int LevelId { get; set; }

        public int ExcelExportLevelId { get; set; }

        public string Name { get; set; }

        public string Format { get; set; }

        public byte[] Template { get; set; }

        /// <summary>
        /// Set independently of Template; nothing in this class ties either flag to the byte array.
        /// </summary>
        public bool TemplateLoaded { get; set; }

        public bool HasTemplate { get; set; }

        public string Description { get; set; }

        public bool Shared { get; set; }

        public GaltenixUser CreatedBy { get; set; }

        public bool IsEditable { get; set; }

        public IList<ExcelExportPage> Pages { get; set; }
    }
}
