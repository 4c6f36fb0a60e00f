/*
 * This purchase cache manager keeps all the shared purchase setup and cache access, but returns
 * purchase-only settings.
 */
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class PurchaseOnlyCacheManager : PurchaseCommonCacheManager
    {
        public PurchaseOnlyCacheManager()
        {
        }

        public override Domain.DynGui.IDynCacheSettings Settings
        {
            get { return new Domain.DynGui.PurchaseOnlyCacheSettings(); }
        }
    }
}
