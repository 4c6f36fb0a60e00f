/*
 * Gives agreement mappers a window cache: each read builds a new PurchaseCache keyed "agreement"
 * over the tender window cache.
 */
using Domain;
using Domain.DynGui;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.SYVARO.MapperSettings
{
    public class AgreementPropertyMapperSettings : IAgreementPropertyMapperSettings
    {
        public WindowCache AgreementCache => new PurchaseCache("agreement", ProjectBase.CurrentInstance.AppData.TenderWindowCache);
    }
}
