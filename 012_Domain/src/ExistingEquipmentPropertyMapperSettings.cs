/*
 * Supplies the existing-equipment property mapper with its status choices and its article
 * specification cache. Statuses are copied out of the item cache into a new list on every read.
 * The specification cache is passed through from the window cache provider.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Domain.Services;

namespace Domain
{
	public class ExistingEquipmentPropertyMapperSettings : IExistingEquipmentPropertyMapperSettings
	{
		private readonly IItemCache cache;
		private readonly IWindowCacheProvider windowCacheProvider;

		public ExistingEquipmentPropertyMapperSettings(IItemCache cache, IWindowCacheProvider windowCacheProvider)
		{
			this.cache = cache;
			this.windowCacheProvider = windowCacheProvider;
		}

		public IEnumerable<ExistingEquipmentStatus> ExistingEquipmentStatuses
		{
			get { return cache.Items<ExistingEquipmentStatus>().ToList(); }
		}

		public WindowCache ArticleSpecificationCache { get { return windowCacheProvider.ArticleTypeWindowCache; } }
	}
}
