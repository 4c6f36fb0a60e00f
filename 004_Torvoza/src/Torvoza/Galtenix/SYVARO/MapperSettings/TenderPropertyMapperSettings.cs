/*
 * Each read of TenderCache wraps the current project's tender window cache in a new PurchaseCache
 * labelled "tender".
 */
using Domain;
using Domain.DynGui;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.SYVARO.MapperSettings
{
    public class TenderPropertyMapperSettings : ITenderPropertyMapperSettings
    {
        public WindowCache TenderCache
        {
            get { return new PurchaseCache("tender", ProjectBase.CurrentInstance.AppData.TenderWindowCache); }
        }
    }
}
