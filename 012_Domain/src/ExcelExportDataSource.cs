/*
 * Describes one data source of an Excel export: a target type name, optional filter and column
 * list, a position, and links to a page and to a reference data source. The type name is converted
 * whenever it is set, and TargetType resolves it to a Type on each read.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.TypeDiscovery;
using System;

namespace Domain
{
    public class ExcelExportDataSource : DbParametricItem
    {
        private string targetTypeName;

        public int Id { get; set; }
        
        public string Name { get; set; }

        public string Filter { get; set; }

        public string[] Columns { get; set; }

        public string TargetTypeName
        {
            get => targetTypeName; 
            // Conversion happens on set, so the stored name, and what the mapper persists, is
            // always the converted form.
            set => targetTypeName = TargetTypeConverter.Convert(value);
        }

        public int PageId { get; set; }
        
        /// <summary>
        /// A null or whitespace name gives null without calling the mapping.
        /// </summary>
        public Type TargetType => string.IsNullOrWhiteSpace(TargetTypeName) ? null : 
            NameToTypeMapping.GetTypeForName(TargetTypeName);
        
        public bool IsAttribute { get; set; }

        public int ReferenceDataSourceId { get; set; }
        
        public string ReferenceColumn { get; set; }
        
        public int Position { get; set; }

        public int ExportId { get; set; }
        
        public ExcelExportPage Page { get; set; }

        public bool IsEditable { get; set; }
    }
}
