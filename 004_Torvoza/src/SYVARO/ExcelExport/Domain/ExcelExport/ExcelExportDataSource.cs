using System;
using Domain;
using Domain.Services.Filter.Serialization;
using Infrastructure.ORM;

namespace SYVARO.ExcelExport.Domain.ExcelExport
{
    /// <summary>
    /// Represents data source
    /// </summary>
    public class ExcelExportDataSource : DbParametricItem
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public int Id { get; set; }

        public string Name { get; set; }
        public string Filter { get; set; }
        /// <summary>
        /// Gets or sets the columns.
        /// </summary>
        /// <value>
        /// The columns.
        /// </value>
        public String[] Columns { get; set; }

        /// <summary>
        /// Always holds the converted name, never the raw value that was assigned.
        /// </summary>
        private string targetTypeName;
        /// <summary>
        /// Gets or sets the name of the target type.
        /// Use TargetType property to get it.
        /// If this name isn't used by galteNix Data Export it will be mapped to similar name
        /// </summary>
        /// <value>
        /// The name of the target type.
        /// </value>
        public string TargetTypeName
        {
            get { return targetTypeName; }
            // Names are normalized when assigned, so a name read back may differ from the one that
            // was set.
            set { targetTypeName = TargetTypeConverter.Convert(value); }
        }


        /// <summary>
        /// Gets or sets the page identifier.
        /// </summary>
        /// <value>
        /// The page identifier.
        /// </value>
        public int PageId { get; set; }

        /// <summary>
        /// Gets or sets the page.
        /// All galteNix Data Exports are grouped internal on pages.
        /// This is the group.
        /// </summary>
        /// <value>
        /// The page.
        /// </value>
        public ExcelExportPage Page { get; set; }

        /// <summary>
        /// Gets the type of the target.
        /// </summary>
        /// <value>
        /// The type of the target.
        /// </value>
        public Type TargetType
        {
            get
            {
                // A null, empty or whitespace name gives a null type without asking the mapping.
                if (String.IsNullOrWhiteSpace(TargetTypeName)) return null;
                // Resolved again on every read, so TargetType follows any later change to
                // TargetTypeName.
                return NameToTypeMapping.GetTypeForName(TargetTypeName);
            }
        }

        /// <summary>
        /// Gets or sets the host data export identifier.
        /// </summary>
        /// <value>
        /// The host data export identifier.
        /// </value>
        public int ExportId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is attribute.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is attribute; otherwise, <c>false</c>.
        /// </value>
        public bool IsAttribute { get; set; }

        /// <summary>
        /// Gets or sets the reference data source identifier.
        /// </summary>
        /// <value>
        /// The reference data source identifier.
        /// </value>
        public int ReferenceDataSourceId { get; set; }

        /// <summary>
        /// Gets or sets the reference column.
        /// Column from following datasource that will be concated with this.
        /// </summary>
        /// <value>
        /// The reference column.
        /// </value>
        public string ReferenceColumn { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// Defines ordering in the export page.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public int Position { get; set; }

        /// <summary>
        /// Not stored in the database by any code shown here.
        /// </summary>
        public bool IsEditable { get; set; }
    }
}
