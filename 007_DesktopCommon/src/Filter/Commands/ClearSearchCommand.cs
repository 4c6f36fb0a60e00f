/*
 * Command that clears the ISearch selection in its mediator scope. It can run only while that
 * selection holds items, its availability is rechecked on every selection change, and it requires
 * no permissions.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Language = Languages.Language;

namespace Desktop.Common.Filter.Commands
{
	public class ClearSearchCommand : DesktopCommand
	{
		public ClearSearchCommand(Mediator scope) : base(scope)
		{
			Title = Language.GetLang("LANG_CLEAR_SEARCH");
			this.RefreshCanExecuteWhenSelectionChange<ISearch>();
		}

		public override string Title { get; }

		protected override bool CanExecuteCore(object parameter)
		{
			return Scope.For<ISearch>().Selection.Get().Any();
		}

		protected override void ExecuteCore(object parameter)
		{
			Scope.For<ISearch>().Selection.Clear();
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return EmptyPermissionChecks;
		}
	}
}
