/*
 * Command that deletes the selected firm contacts after confirmation. CanExecute needs a first
 * selected firm and a first selected contact whose IsNew is false, plus FirmRights of 0 or 1 from
 * the injected permission. Execute builds the confirmation from the contact's FullName for one or
 * from the count for several, and deletes through ErrorHandledDelete with the SQL executer only if
 * the user confirms.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.ORM;
using SYVARO.Commands;

namespace SYVARO.Firms.Commands
{
	public class DeleteFirmContactCommand : MidafenCommand
	{
		private readonly IUserPermission userPermission;
		private readonly ISqlExecuter sqlExecuter;

		public DeleteFirmContactCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter) 
			: base(scope)
		{
			this.sqlExecuter = sqlExecuter;
			this.userPermission = userPermission;
		}

		public override string Title => Language.GetLang("LANG_DELETE_FIRM_CONTACT");

		public override bool CanExecute(object parameter)
		{
			var firm = Scope.For<Firm>().Selection.Get().FirstOrDefault();
			if (firm == null || firm.IsNew)
				return false;

			var firmContact = Scope.For<FirmContact>().Selection.Get().FirstOrDefault();
			// Only the first selected contact is tested; further selected contacts are deleted
			// without this check.
			if (firmContact == null || firmContact.IsNew)
				return false;

			return (int)userPermission.FirmRights <= 1;
		}

		public override void Execute(object parameter)
		{
			// The list holds the selected FirmContact items.
			var firmList = Scope.For<FirmContact>().Selection.Get();
			var message = firmList.Count == 1
				? String.Format(Language.GetLang("LANG_CONFIRM_DELETE_FIRM_CONTACT"), firmList.First().FullName)
				: String.Format(Language.GetLang("LANG_CONFIRM_DELETE_FIRM_CONTACTS"), firmList.Count);

			if (new WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(message))
				this.ErrorHandledDelete<FirmContact>(sqlExecuter);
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
