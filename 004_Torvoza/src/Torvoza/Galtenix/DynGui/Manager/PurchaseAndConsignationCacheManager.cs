/*
 * This purchase cache manager reuses all the shared purchase setup and cache access, and differs
 * only in returning purchase-and-consignation settings.
 */
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class PurchaseAndConsignationCacheManager : PurchaseCommonCacheManager
    {
        public PurchaseAndConsignationCacheManager()
        {
        }

        public override Domain.DynGui.IDynCacheSettings Settings
        {
            get { return new Domain.DynGui.PurchaseAndConsignationCacheSettings(); }
        }
    }
}
