/*
 * Command that adds a contact to the first selected firm. CanExecute needs a selected firm whose
 * IsNew is false and FirmRights of 0 or 1; Execute passes that firm to the dialog service,
 * persists the returned contact through the FirmContact add operation, then focuses the contact
 * pane and selects the new contact. Any step that is declined or fails ends the command without a
 * message.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Desktop.Common.Firms.Services;

namespace SYVARO.Firms.Commands
{
	public class CreateFirmContactCommand : MidafenCommand
	{
		private readonly ICreateFirmContactDialogService dialogNew;

		public CreateFirmContactCommand(Mediator scope, ICreateFirmContactDialogService dialogNew) 
			: base(scope)
		{
			this.dialogNew = dialogNew;
		}

		public override string Title => Language.GetLang("LANG_NEW_FIRM_CONTACT");

		public override bool CanExecute(object parameter)
		{
			// With several firms selected, only the first one is considered.
			var firm = Scope.For<Firm>().Selection.Get().FirstOrDefault();
			if (firm == null || firm.IsNew)
				return false;

			return (int)ProjectBase.CurrentInstance.CurrentUser.FirmRights <= 1;
		}

		public override void Execute(object parameter)
		{
			var firm = Scope.For<Firm>().Selection.Get().FirstOrDefault();
			if (firm == null)
				return;

			FirmContact newFirmContact;
			if (!dialogNew.InitiateCreating(firm, out newFirmContact))
				return;

			// The lambda is the persistence callback the add operation receives for the new
			// contact.
			if (!Scope.For<FirmContact>().Add.Execute(new[] { newFirmContact }, x => new DbItemPersister<FirmContact>(null).Save(x)))
				return;

			Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(FirmContact)), typeof(FirmContact));
			Scope.For<FirmContact>().Selection.Set(newFirmContact);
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
