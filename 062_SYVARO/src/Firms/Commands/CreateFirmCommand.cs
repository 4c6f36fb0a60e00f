/*
 * Command that creates a new firm: a dialog service fills in a Firm, the mediator's Firm add
 * operation persists it through a DbItemPersister, and on success the Firm pane is focused and the
 * new firm selected. It is enabled only for users whose FirmRights, cast to int, is 0 or 1.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Filter;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Desktop.Common.Firms.Services;

namespace SYVARO.Firms.Commands
{
	public class CreateFirmCommand : MidafenCommand
	{
		private readonly ICreateFirmDialogService service;

		public CreateFirmCommand(Mediator scope, ICreateFirmDialogService service) 
			: base(scope)
		{
			this.service = service;
		}

		public override string Title => Language.GetLang("LANG_NEW_FIRM");

		/// <summary>
		/// Values 0 and 1 pass; 2 and higher do not.
		/// </summary>
		private bool UserHasPermissions => (int) ProjectBase.CurrentInstance.CurrentUser.FirmRights <= 1;
		public override bool CanExecute(object parameter)
		{
			return UserHasPermissions;
		}

		public override void Execute(object parameter)
		{
			Firm newFirm;
			if (service.InitiateCreating(out newFirm)) { 
				// If the dialog is declined or the add returns false, nothing further happens and
				// the selection stays as it was.
				if (Scope.For<Firm>().Add.Execute(new[] {newFirm}, f => new DbItemPersister<Firm>(null).Save(f))) { 
					Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(Firm)), typeof(Firm));
					Scope.For<Firm>().Selection.Set(newFirm); 
				}
			} 
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck>
			{
				new HasAtLeastWriteFirmPermission(ProjectBase.CurrentInstance.CurrentUser)
			};
		}
	}
}
