using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Domain.Services.Filter;
using Desktop.Common.Notification;
using Infrastructure.Data;
using Ninject;
using Language = Languages.Language;

namespace Desktop.Common.Filter.Commands
{
	/// <summary>
	/// Deletes the selected saved search when the user may edit it; the selection is cleared and
	/// the panes are told it was deleted. A command of the Midafen window (its own scope).
	/// </summary>
	public class DeleteSearchCommand : MidafenCommand
	{
		private readonly IUser user;

		public DeleteSearchCommand(Mediator scope, IUser user, ISqlExecuter executer) : base(scope)
		{
			this.user = user;
			Title = Language.GetLang("LANG_DELETE_SEARCH");
		}

		public override string Title { get; }

		public override bool CanExecute(object parameter)
		{
			var search = Scope.For<ISearch>().Selection.Get().FirstOrDefault();
			return search != null && !search.IsNew && search.CanEdit(user.UserName, user);
		}

		public override void Execute(object parameter)
		{
			var search = Scope.For<ISearch>().Selection.Get().First();
			if (!Frontend.Infrastructure.DI.Container.Instance.Get<ISearchService>().DeleteFilter(search.FilterDefinition))
			{
				return;
			}

			Scope.For<ISearch>().Selection.Clear();
			Scope.For<ISearch>().Delete.After.Fire(new[] { search });
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return Enumerable.Empty<IStaticPermissionCheck>();
		}
	}
}
