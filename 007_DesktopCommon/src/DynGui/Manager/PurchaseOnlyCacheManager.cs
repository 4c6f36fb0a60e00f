/*
 * Internal purchase variant that differs from its base only by returning
 * PurchaseOnlyCacheSettings, created new on each read.
 */
using Domain.DynGui;
using Frontend.WPF.Services;

namespace Desktop.Common.DynGui.Manager
{
    internal class PurchaseOnlyCacheManager : PurchaseCommonCacheManager
    {
        public PurchaseOnlyCacheManager(IMessageBoxService messageBoxService) : base(messageBoxService)
        {
        }

        public override IDynCacheSettings Settings => new PurchaseOnlyCacheSettings();
    }
}
