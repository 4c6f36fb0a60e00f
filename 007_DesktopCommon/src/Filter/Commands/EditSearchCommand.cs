using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.Filter.Views.Definitions;
using Domain;
using Domain.Services.Filter;
using Desktop.Common.Notification;
using Frontend.WPF.View;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Ninject;
using Language = Languages.Language;

namespace Desktop.Common.Filter.Commands
{
	/// <summary>
	/// Opens the selected search in the search editor (the search panes' editor): performing it
	/// selects it, saving it stores its definition and tells the panes it was added or edited.
	/// Enabled while a search is selected. A command of the Midafen window (its own scope).
	/// </summary>
	public class EditSearchCommand : MidafenCommand
	{
		private readonly IUser user;
		private readonly ISearchColumnDefinitionBuilder definitionBuilder;

		public EditSearchCommand(Mediator scope, IUser user, ISqlExecuter executer, ISearchColumnDefinitionBuilder definitionBuilder) : base(scope)
		{
			this.user = user;
			this.definitionBuilder = definitionBuilder;
			Title = Language.GetLang("LANG_EDIT_SEARCH");
		}

		public override string Title { get; }

		public override bool CanExecute(object parameter)
		{
			return Scope.For<ISearch>().Selection.Get().Any();
		}

		public override void Execute(object parameter)
		{
			var container = Frontend.Infrastructure.DI.Container.Instance;
			var editor = new EditSearchViewModel(user, definitionBuilder, container.Get<IItemPropertyMapperFactory>(), container.Get<ValueSelectorFactory>(),
				Scope.For<ISearch>().Selection.Get().First(), OnSearchEdited);
			new EditSearchView().ShowModalDialog(editor);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return Enumerable.Empty<IStaticPermissionCheck>();
		}

		private void OnSearchEdited(ISearch search, EditSearchResult result)
		{
			switch (result)
			{
				case EditSearchResult.PerformSearch:
					Scope.For<ISearch>().Selection.Set(search);
					break;
				case EditSearchResult.SaveSearch:
					// Read before saving: a save gives a new search its id.
					var isNew = search.IsNew;
					if (!Frontend.Infrastructure.DI.Container.Instance.Get<ISearchService>().SaveFilter(search.FilterDefinition))
					{
						break;
					}

					if (isNew)
					{
						Scope.For<ISearch>().Add.After.Fire(new[] { search });
					}
					else
					{
						Scope.For<ISearch>().Edit.After.Fire(new[] { search });
					}

					break;
			}
		}
	}
}
