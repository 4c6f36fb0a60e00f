/*
 * Loads articles via a DbItemBuilder, narrowing the caller's filter to the responsibility groups
 * given at construction, if any.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class DbArticlesProvider
    {
        private readonly IEnumerable<string> articleResps;

        public DbArticlesProvider(IEnumerable<string> responsibilityGroups)
        {
            // Null means no restriction; sequences that are not lists are materialized once so
            // later calls don't re-enumerate them.
            this.articleResps = responsibilityGroups == null ? new List<string>() : responsibilityGroups as IList<string> ?? responsibilityGroups.ToList();
        }

        public IEnumerable<Article> GetItemsFromDb(IEnumerable<DbAttributeDefinition> attributesToLoad, DbItemBuilder<Article> dbItemBuilder, DbFilter currentDbFilter = null)
        {
            // Groups A and B give current filter AND responsibility in (A, B); no groups leaves
            // the current filter unchanged.
            var filter = this.articleResps.Any() ? DbFilter.And(
                currentDbFilter,
                DbFilter.In(dbItemBuilder.GetAttributeDefinition("responsibility"), this.articleResps)) : currentDbFilter;

            return dbItemBuilder.GetItems(attributesToLoad as IReadOnlyCollection<DbAttributeDefinition> ?? attributesToLoad.ToList(), filter);
        }
    }
}
