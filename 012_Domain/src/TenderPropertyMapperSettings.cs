/*
 * Supplies TenderPropertyMapper with a tender window cache and the tender groups that may be
 * chosen.
 */
using Domain.DynGui;
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services;

namespace Domain
{
    public class TenderPropertyMapperSettings : ITenderPropertyMapperSettings
    {
        private readonly IWindowCacheProvider windowCacheProvider;
        private readonly IItemCache itemCache;

        public TenderPropertyMapperSettings(IWindowCacheProvider windowCacheProvider, IItemCache itemCache)
        {
            this.windowCacheProvider = windowCacheProvider;
            this.itemCache = itemCache;
        }

        public WindowCache TenderCache
        {
            // A new PurchaseCache keyed "tender" is built on every read.
            get { return new PurchaseCache("tender", windowCacheProvider.TenderWindowCache); }
        }
        public IEnumerable<TenderGroup> TenderGroups
        {
            // Keeps groups whose Type is "T" or "S". The Where is deferred, so the filter runs
            // again on each enumeration of the result.
            get { return itemCache.Items<TenderGroup>().Where(g => g.Type == "T" || g.Type == "S"); }
        }
    }
}
