using Desktop.Common.Commands;
using Desktop.Common.Filter.Views;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Filter;
using Infrastructure.ORM;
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

		/// <summary>
		/// Searching needs no write rights, so the command is always enabled and lists no minimum
		/// permissions.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
			return true;
		}

		public override void Execute(object parameter)
		{
			// The modal dialog hands its Firm filter to the delegate supplied by the owner, which
			// applies it.
			new FilterViewModel<Firm>(new FilterView(Scope.Views.DialogOwner), filter => filterDelegate(filter.GetFilterFor(typeof(Firm)))).View.ShowDialog();
		}

		protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck>();
		}
	}
}
