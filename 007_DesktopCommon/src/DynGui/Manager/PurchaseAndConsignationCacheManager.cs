/*
 * Purchase variant that only swaps in its own settings. Name, relations, tables and the tender
 * cache slot come from PurchaseCommonCacheManager.
 */
using Domain.DynGui;
using Frontend.WPF.Services;

namespace Desktop.Common.DynGui.Manager
{
    public class PurchaseAndConsignationCacheManager : PurchaseCommonCacheManager
    {
        public PurchaseAndConsignationCacheManager(IMessageBoxService messageBoxService) : base(messageBoxService)
        {
        }

        public override IDynCacheSettings Settings => new PurchaseAndConsignationCacheSettings();
    }
}
