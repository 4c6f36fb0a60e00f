/*
 * Reads articles through a builder and, when responsibility groups are given, limits them to those
 * groups by adding an IN condition to any filter passed in.
 */
using System.Collections.Generic;
using System.Linq;

using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class DbArticlesProvider
    {
        private readonly IEnumerable<string> articleResps;

        /// <summary>
        /// The groups are turned into a list once here, unless they already are one. Null becomes
        /// an empty list, which means no responsibility limit is applied.
        /// </summary>
        public DbArticlesProvider(IEnumerable<string> responsibilityGroups)
        {
            IList<string> ilist;

            if (responsibilityGroups == null)
            {
                ilist = new List<string>();
            }
            else
            {
                ilist = responsibilityGroups as IList<string>;

                if (ilist == null)
                {
                    ilist = responsibilityGroups.ToList();
                }
            }

            articleResps = ilist;
        }

        public IEnumerable<Article> GetItemsFromDb(IEnumerable<DbAttributeDefinition> attributesToLoad, DbItemBuilder<Article> dbItemBuilder, DbFilter currentDbFilter = null)
        {
            // With groups ["A","B"], the caller's filter is combined by AND with responsibility IN
            // ("A","B"). With no groups, the caller's filter is used unchanged.
            var filter = articleResps.Any() ? DbFilter.And(currentDbFilter, DbFilter.In(dbItemBuilder.GetAttributeDefinition("responsibility"), articleResps)) : currentDbFilter;

            var listItemsFromDb = dbItemBuilder.GetItems(attributesToLoad as IList<DbAttributeDefinition> ?? attributesToLoad.ToList(), filter);
            return listItemsFromDb;
        }

    }
}
