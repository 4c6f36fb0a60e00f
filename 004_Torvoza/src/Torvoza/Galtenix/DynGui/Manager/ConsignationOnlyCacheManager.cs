/*
 * Keeps all PurchaseCommonCacheManager behaviour and only replaces Settings, which returns a new
 * ConsignationOnlyCacheSettings on each read.
 */
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class ConsignationOnlyCacheManager : PurchaseCommonCacheManager
    {
        public override Domain.DynGui.IDynCacheSettings Settings { get { return new Domain.DynGui.ConsignationOnlyCacheSettings(); } }
    }
}
