/*
 * Reuses all purchase cache manager behaviour and only swaps in consignation-only settings,
 * building a new settings object each time Settings is read.
 */
using Domain;
using Domain.DynGui;
using Frontend.WPF;
using Frontend.WPF.Services;
using Infrastructure;

namespace Desktop.Common.DynGui.Manager
{
	internal class ConsignationOnlyCacheManager : PurchaseCommonCacheManager
	{
        public ConsignationOnlyCacheManager(IMessageBoxService messageBoxService)
            : base(messageBoxService)
        {
        }

        public override IDynCacheSettings Settings
        {
            get { return new ConsignationOnlyCacheSettings(); }
        }
    }
}
