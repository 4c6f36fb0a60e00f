using Infrastructure.ORM;
using Infrastructure.Extensions;

namespace Domain
{
    public class ExcelExportFavorite : DbParametricItem
    {
        public int Id { get; set; }
        public int ExportId { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Zero or negative ids count as no export.
        /// </summary>
        public bool HasValidExcelExportId => ExportId > 0;

        /// <summary>
        /// Whether this favorite is shared with all users.
        /// </summary>
        public bool IsShared => UserName.IsNullOrEmpty();
    }
}
