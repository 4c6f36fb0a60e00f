/*
 * Supplies the agreement window cache that AgreementPropertyMapper reads dynamic attributes from.
 */
using Domain.DynGui;

namespace Domain
{
	public class AgreementPropertyMapperSettings : IAgreementPropertyMapperSettings
	{
		readonly IWindowCacheProvider windowCacheProvider;

		public AgreementPropertyMapperSettings(IWindowCacheProvider windowCacheProvider)
		{
			this.windowCacheProvider = windowCacheProvider;
		}

		/// <summary>
		/// Each read builds a new PurchaseCache named agreement over the provider's tender window
		/// cache, so repeated reads give separate objects.
		/// </summary>
		public WindowCache AgreementCache => new PurchaseCache("agreement", windowCacheProvider.TenderWindowCache);
	}
}
