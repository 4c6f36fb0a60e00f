/*
 * Stores an export definition whose template workbook is loaded from the database only when first
 * requested; it can be written to a temporary file or saved back. The template query runs only
 * while TemplateLoaded is false.
 */
using System;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using SYVARO.ExcelExport.Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace SYVARO.ExcelExport.Domain.ExcelExport
{
    public class ExcelExport : DbParametricItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public byte[] Template { get; set; }
        public bool TemplateLoaded { get; set; }
        public bool HasTemplate { get; set; }
        public string Description { get; set; }
        public bool Shared { get; set; }
        public GaltenixUser CreatedBy { get; set; }

        public bool IsEditable { get; set; }

        /// <summary>
        /// Gets the template file.
        /// </summary>
        public string GetTemplateFile()
        {
            // After loading, a null Template means no template is stored, and the method returns
            // an empty path.
            if (!TemplateLoaded) LoadTemplate();
            if (this.Template == null) return String.Empty;

            // The caller gets the temporary path with an xls extension; the file is not deleted
            // here.
            String targetFile = FileSystemHelper.GetTempFileName("xls");
            System.IO.File.WriteAllBytes(targetFile, Template);

            return targetFile;
        }

        /// <summary>
        /// Saves the template.
        /// </summary>
        public void SaveTemplate()
        {
            // Writes the in-memory Template without loading it first, so calling this before
            // anything has set or loaded Template saves whatever it currently holds.
            CSQLQuery.ExecuteNoneQuery("UPDATE excel_export SET template_file = ? WHERE id = ?", this.Template, this.Id);
        }

        private void LoadTemplate()
        {
            object value = CSQLQuery.ExecuteScalar("SELECT template_file FROM excel_export WHERE id = ?", this.Id);

            // A DBNull or any result that is not a byte array becomes null. TemplateLoaded is
            // still set, so a missing template is not queried again.
            this.Template = value as byte[];
           
            this.TemplateLoaded = true;
        }
    }
}
