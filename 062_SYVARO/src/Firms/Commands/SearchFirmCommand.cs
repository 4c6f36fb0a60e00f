/*
 * Command, always enabled, that opens the modal search editor for firms. Execute resolves the
 * current user and the editor's dependencies from the DI container, builds a shared
 * FilterDefinition owned by a GaltenixUser copy of that user, and passes a FirmSearch with a
 * result callback. The callback applies the search's Firm filter through filterDelegate when the
 * result is PerformSearch; for any other result it saves the filter definition through
 * ISearchService.
 */
using Desktop.Common.Commands;
using Desktop.Common.Filter;
using Desktop.Common.Filter.Views.Definitions;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Filter;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Ninject;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;

namespace SYVARO.Firms.Commands
{
	public class SearchFirmCommand : MidafenCommand
	{
		private readonly Action<DbFilter> filterDelegate;

		public SearchFirmCommand(Mediator scope, Action<DbFilter> filterDelegate) 
			: base(scope)
		{
			this.filterDelegate = filterDelegate;
		}

		public override string Title => Language.GetLang("LANG_SEARCH");

		public override bool CanExecute(object parameter)
		{
			return true;
		}

		public override void Execute(object parameter)
		{
			// The modal search editor hands its Firm filter to the delegate supplied by the owner,
			// which applies it; saving stores the search as the editor's other callers do.
			var container = Frontend.Infrastructure.DI.Container.Instance;
			var user = container.Get<IUser>();
			// Name is the command's localized Title, and Shared is set to true on every search
			// built here.
			var definition = new FilterDefinition { Name = Title, EntityType = typeof(Firm), EntityTypeName = typeof(Firm).Name, Shared = true,
				User = new GaltenixUser { Username = user.UserName, FirstName = user.FirstName, LastName = user.LastName, Email = user.Email } };
			var editor = new EditSearchViewModel(user, container.Get<SearchColumnDefinitionBuilder>(), container.Get<IItemPropertyMapperFactory>(), container.Get<ValueSelectorFactory>(),
				new FirmSearch(definition, null, container.Get<ISearchFactory>()), (search, result) =>
				{
					if (result == EditSearchResult.PerformSearch) filterDelegate(search.GetFilterFor(typeof(Firm)));
					else container.Get<ISearchService>().SaveFilter(search.FilterDefinition);
				});
			new EditSearchView().ShowModalDialog(editor);
		}

		protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
		{
			// An empty list, so no static permission check applies to this command.
			return new List<IStaticPermissionCheck>();
		}
	}
}
