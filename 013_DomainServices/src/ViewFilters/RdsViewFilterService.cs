/*
 * Reads RDS view filter types and their elements and combines them into RdsViewFilter objects.
 * GetAvailableViewFilters gives the full list, narrowed for non-admins. GetDefaultViewFilter gives
 * the single default.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Read;

namespace Domain.Services.ViewFilters
{
	public class RdsViewFilterService : IRdsViewFilterService
	{
		private readonly IDbItemBuilder<RdsViewFilterType> viewTypesBuilder;
		private readonly IDbItemBuilder<RdsViewFilterElement> elementBuilder;

		public RdsViewFilterService(IDbItemBuilder<RdsViewFilterType> viewTypesBuilder, IDbItemBuilder<RdsViewFilterElement> elementBuilder)
		{
			this.viewTypesBuilder = viewTypesBuilder;
			this.elementBuilder = elementBuilder;
		}

		/// <summary>
		/// Available RDS view filters (they contain the view type name but not the elements).
		/// </summary>
		public IEnumerable<IRdsViewFilter> GetAvailableViewFilters(bool isAdmin)
		{
			var available = new List<IRdsViewFilter>();
			// Admins get every type through the empty filter; others only types marked DefaultView
			// or UserView.
			var dbFilter = isAdmin
				? DbFilter.Empty
				: DbFilter.For<RdsViewFilterType>(x => x.Where(t => t.DefaultView).IsTrue().Or(t => t.UserView).IsTrue());

			var viewFilterTypes = this.viewTypesBuilder.Filter(dbFilter).Get().ToList();
			// Loads all elements in one query and groups them in memory by FilterName, rather than
			// querying once per type.
			var allViewFilterElements = this.elementBuilder.Get().Cast<IViewFilterElement>().ToList();

			foreach (var filterType in viewFilterTypes)
			{
				// A type with no matching elements still appears, with an empty element list.
				var elements = allViewFilterElements.Where(e => e.FilterName == filterType.Name).ToList();
				var filter = new RdsViewFilter(filterType.Name, elements, filterType.DefaultView, filterType.UserView);

				available.Add(filter);
			}

			return available;
		}

		/// <summary>
		/// Default RDS view filter to be used for a new RDS. Contains the view type name and the elements.
		/// </summary>
		public IRdsViewFilter GetDefaultViewFilter()
		{
			// When several types are marked default, the first one the query returns wins; none
			// gives null.
			var filterType = this.viewTypesBuilder.Filter(x => x.Where(t => t.DefaultView).IsTrue()).Get().FirstOrDefault();
			if (filterType == null)
			{
				return null;
			}

			// Only the default type's elements are queried here, by name.
			var elements = this.elementBuilder.Filter(x => x.Where(e => e.FilterName).IsEqualTo(filterType.Name)).Get().Cast<IViewFilterElement>().ToList();
			var defaultFilter = new RdsViewFilter(filterType.Name, elements, filterType.DefaultView, filterType.UserView);

			return defaultFilter;
		}
	}
}
