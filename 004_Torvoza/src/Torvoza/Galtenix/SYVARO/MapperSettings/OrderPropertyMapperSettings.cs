/*
 * Gives order mappers a window cache: each read wraps the tender window cache in a new
 * PurchaseCache.
 */
using Domain;
using Domain.DynGui;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.SYVARO.MapperSettings
{
    public class OrderPropertyMapperSettings : IOrderPropertyMapperSettings
    {
        public WindowCache OrderCache => new PurchaseCache("order", ProjectBase.CurrentInstance.AppData.TenderWindowCache);
    }
}
