/*
 * Gives OrderPropertyMapper its dynamic data cache by wrapping the provider's tender window cache
 * in a PurchaseCache keyed "order".
 */
using Domain.DynGui;

namespace Domain
{
    public class OrderPropertyMapperSettings : IOrderPropertyMapperSettings
    {
        private readonly IWindowCacheProvider windowCacheProvider;

        public OrderPropertyMapperSettings(IWindowCacheProvider windowCacheProvider)
        {
            this.windowCacheProvider = windowCacheProvider;
        }

        public WindowCache OrderCache
        {
            get
            {
                // A new wrapper is built on every read.
                return new PurchaseCache("order", windowCacheProvider.TenderWindowCache);
            }
        }
    }
}
