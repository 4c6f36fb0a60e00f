/*
 * Command that deletes the selected firms after confirmation. CanExecute needs a selection and
 * FirmRights of 0 or 1 from the injected permission, then refuses when any selected firm is still
 * the parent of another firm. Execute builds a singular or plural confirmation text and, on
 * consent, hands deletion to the ErrorHandledDelete extension with the SQL executer, then clears
 * the FirmContact selection.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.ORM;
using SYVARO.Commands;
using DbFilter = Infrastructure.ORM.DbFilter;

namespace SYVARO.Firms.Commands
{
	public class DeleteFirmCommand : MidafenCommand
	{
		private readonly IUserPermission userPermission;
		private readonly ISqlExecuter sqlExecuter;

		public DeleteFirmCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter sqlExecuter)
			: base(scope)
		{
			this.sqlExecuter = sqlExecuter;
			this.userPermission = userPermission;
		}

		public override string Title => Language.GetLang("LANG_DELETE_FIRM");

		/// <summary>
		/// Uses the injected IUserPermission, while GetMinimumPermissions checks the current user
		/// held by ProjectBase.
		/// </summary>
		private bool UserHasPermission => (int) userPermission.FirmRights <= 1;

		public override bool CanExecute(object parameter)
		{
			var firms = Scope.For<Firm>().Selection.Get();
			var firm = firms.FirstOrDefault();
			if (firm == null || !UserHasPermission)
				return false;

			// A firm that is still the ParentFirm of another firm cannot be deleted; this queries
			// for firms whose parent key equals a selected firm's Id, for every selected firm.
			var factory = new DbItemMapperBuilder<Firm>();
			// The loop stops at the first selected firm found to have child firms.
			foreach (var selectedFirm in firms)
			{
				var filter = new DbFilterAttribute(DbItemMapperManager.GetInstance<Firm>().GetRelation<Firm>(x => x.ParentFirm).ForeignKeyDefinition, selectedFirm.Id);
				// Deletion is allowed only when no query returns rows. This runs the queries on
				// every CanExecute evaluation.
				if (factory.GetItemsDefaultAttributes(new DbFilter(filter)).Any())
					return false;
			}

			return true;
		}

		public override void Execute(object parameter)
		{
			var firmList = Scope.For<Firm>().Selection.Get();
			// Example: with one firm selected its Name goes into the single-firm text; with three
			// selected the count 3 goes into the plural text.
			var message = firmList.Count == 1
				? String.Format(Language.GetLang("LANG_CONFIRM_DELETE_FIRM"), firmList.First().Name)
				: String.Format(Language.GetLang("LANG_CONFIRM_DELETE_FIRMS"), firmList.Count);

			if (!new WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(message))
				return;

			this.ErrorHandledDelete<Firm>(sqlExecuter);
			// Cleared after the delete call so no contact stays selected from the removed firms.
			Scope.For<FirmContact>().Selection.Clear();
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
