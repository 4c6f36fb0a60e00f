/*
 * Builds a database filter that restricts articles to those whose Responsibility is one of the
 * given values, or returns DbFilter.Empty when there are none.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain.Services.EquipmentLists
{
    internal sealed class AddOccurrenceDialogFilterBuilder : IAddOccurrenceDialogFilterBuilder
    {
        public DbFilter BuildArticlesWithGivenResponsibilitiesFilter(IEnumerable<string> responsibilities)
        {
            DbFilter filter = DbFilter.Empty;
            // Null and an empty sequence both return DbFilter.Empty, so no IN over zero values is
            // built.
            if (responsibilities == null || !responsibilities.Any())
            {
                filter = DbFilter.Empty;
            }
            else
            {
                filter = DbFilter.For<Article>(f => f
                    .Where(a => a.Responsibility)
                    .In(responsibilities));
            }
            return filter;
        }
    }
}
