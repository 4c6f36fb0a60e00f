/*
 * Supplies owner and priority options for TemplateOccurrencePropertyMapper from an injected item
 * cache; each property asks the cache again on every read instead of storing a result.
 */
using System.Collections.Generic;
using Domain.Services;

namespace Domain
{
    public class TemplateOccurrencePropertyMapperSettings : ITemplateOccurrencePropertyMapperSettings
    {
        private readonly IItemCache itemCache;

        public TemplateOccurrencePropertyMapperSettings(IItemCache itemCache)
        {
            this.itemCache = itemCache;
        }

        public IEnumerable<OccurrenceOwner> OccurrenceOwners => itemCache.Items<OccurrenceOwner>();
        public IEnumerable<OccurrencePriority> OccurrencePriorities => itemCache.Items<OccurrencePriority>();
    }
}
