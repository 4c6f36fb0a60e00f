/*
 * Report bookmark stored through the ORM, either for one user or shared.
 */
using System.Diagnostics.CodeAnalysis;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ReportFavorite : DbParametricItem
    {
        public int Id { get; set; }
        public int ReportId { get; set; }
        public string UserName { get; set; }

        public bool HasValidReportId
        {
            // Only positive ids count, so an unset 0 is treated as invalid.
            get { return ReportId > 0; }
        }

        public bool IsShared
        {
            // A favorite with no user name counts as shared.
            get { return UserName.IsNullOrEmpty(); }
        }
    }
}
