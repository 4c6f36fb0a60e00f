/*
 * Flattens the report tree for searches. GetAllLevelsRecursively passes the roots to Map with a
 * predicate that accepts every item and a child selector limited to ReportLevelViewModel children.
 * The other methods build on that list by taking the report or level children of each entry.
 * FindParentOf returns the first entry whose IsParentOf accepts the item, or null when none does.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Reports.ReportViewModels
{
    public static class ReportLevelCollectionExtensions
    {
        public static IList<ReportTreeItemViewModel> GetAllLevelsRecursively(this IEnumerable<ReportTreeItemViewModel> rootLevels)
        {
            return rootLevels.Map(l => true, l => l.Children.OfType<ReportLevelViewModel>()).AsList();
        }

        public static IList<ReportViewModel> GetAllReportViewModelsRecursively(this IEnumerable<ReportTreeItemViewModel> rootLevels)
        {
            return rootLevels
                .GetAllLevelsRecursively()
                .SelectMany(l => l.Children.OfType<ReportViewModel>()).AsList();
        }

        public static IList<ReportLevelViewModel> GetAllReportLevelViewModelsRecursively(this IEnumerable<ReportTreeItemViewModel> rootLevels)
        {
            return rootLevels.GetAllLevelsRecursively()
                .SelectMany(l => l.Children.OfType<ReportLevelViewModel>()).AsList();
        }

        public static ReportTreeItemViewModel FindParentOf(this IEnumerable<ReportTreeItemViewModel> reportLevels, DbParametricItem parametricItem)
        {
            return reportLevels.GetAllLevelsRecursively().FirstOrDefault(level => level.IsParentOf(parametricItem));
        }
    }
}
