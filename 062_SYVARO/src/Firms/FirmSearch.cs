using System;
using System.Collections.Generic;
using Domain;
using Domain.Services.Filter;
using Infrastructure.ORM;
using Torvoza.Galtenix.Language;

namespace SYVARO.Firms
{
	/// <summary>
	/// The unsaved company search that SearchFirmCommand opens in the search editor
	/// (Desktop.Common.Filter.ViewModels.EditSearchViewModel, which works on an ISearch). The
	/// search factory makes no company search, so the command makes this one itself.
	/// </summary>
	public class FirmSearch : SearchBase
	{
		public FirmSearch(FilterDefinition filterDefinition, IFilterFactory filterFactory, ISearchFactory searchFactory)
			: base(0, typeof(Firm), filterDefinition, filterFactory, searchFactory)
		{
		}

		public override IEnumerable<EntityTypeWithName> OptionalEntityTypes => new List<EntityTypeWithName> { new EntityTypeWithName(typeof(Firm), Language.GetLang("LANG_MORE_OPTIONS")) };

		public override ISearch Copy(IUserInfo user)
		{
			return new FirmSearch(CopyFilterDefinition(user), FilterFactory.Copy(), SearchFactory);
		}

		public override DbFilter GetFilterFor(Type entityType)
		{
			return FilterFactory.GetFilterFor(entityType);
		}
	}
}
