/*
 * Deletes the selected occurrences after the user confirms. CanExecute and Execute both require
 * that occurrences are the focused entity type and that the selection is non-empty and saved. They
 * also require that no selected occurrence is read-only for the user, and that the user has
 * ReadWrite system rights if any occurrence is a system component. When no occurrence is the root
 * of a system, a plain confirmation leads to ErrorHandledDelete. Otherwise a three-button task
 * dialog lets the user delete only the occurrences, or also the systems they root. Both choices go
 * through the delete services, and the deleted items are then announced through the mediator and
 * the selection is cleared.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Component;
using Domain.Services.Systems;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SYVARO.Commands;
using TaskDialogInterop;
using Infrastructure.Extensions;
using IDeleteComponentService = Domain.Services.Systems.IDeleteComponentService;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Occurrences.Commands
{
    public class DeleteOccurrenceCommand : MidafenCommand
    {
        private readonly string title;
        private readonly IUserPermission currentUser;
        private readonly IDeleteComponentService deleteComponentService;
        private readonly DeleteSystemService deleteSystemService;
        private readonly ISqlExecuter sqlExecuter;

        public DeleteOccurrenceCommand(Mediator scope, string title, IUserPermission currentUser, IDeleteComponentService deleteComponentService, DeleteSystemService deleteSystemService, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.sqlExecuter = sqlExecuter;
            this.title = title;
            this.currentUser = currentUser;
            this.deleteComponentService = deleteComponentService;
            this.deleteSystemService = deleteSystemService;
        }

        public override string Title
        {
            get { return title; }
        }

        public override bool CanExecute(object parameter)
        {
            return HasValidSelection() && HasSufficientPermissions();
        }

        public override void Execute(object parameter)
        {
            // The checks are repeated because the selection or focus can change between CanExecute
            // and Execute.
            if (!HasValidSelection() || !HasSufficientPermissions())
            {
                return;
            }

            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();

            // For several occurrences the message shows the count, for example 3. For one
            // occurrence it shows that occurrence's label.
            string message = selectedOccurrences.Count > 1
                ? Language.GetLang("LANG_DELETE_OCCURRENCES").FormatWith(selectedOccurrences.Count)
                : Language.GetLang("LANG_DELETE_NAMED_OCCURRENCE").FormatWith(selectedOccurrences.First().Label);

            // The plain path is used only when none of the selected occurrences is the root of a
            // system.
            if (!selectedOccurrences.Any(occurrence => occurrence.IsRootInSystems))
            {
                SimpleDelete(message, selectedOccurrences);
                return;
            }

            ComplexDelete(message, selectedOccurrences);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
            };
        }

        private void ComplexDelete(string message, ReadOnlyCollection<Occurrence> selectedOccurrences)
        {
            var buttons = new List<string>
            {
                Language.GetLang("LANG_DELETE_OCCURRENCSE_ONLY"),
                Language.GetLang("LANG_DELETE_OCCURRENCES_AND_SYSTEMS"),
                Language.GetLang("LANG_CANCEL")
            };
            // Cancel is the last button, index 2, and it is also the default button.
            int cancelButtonIndex = buttons.Count - 1;

            TaskDialogResult deleteResult = TaskDialog.Show(new TaskDialogOptions
            {
                Owner = Scope.Views.DialogOwner,
                Title = Language.GetLang("LANG_DELETE"),
                MainIcon = VistaTaskDialogIcon.None,
                MainInstruction = message,
                CommandButtons = buttons.ToArray(),
                DefaultButtonIndex = cancelButtonIndex
            });

            // Closing the dialog without choosing may return a value other than these indexes,
            // which is treated like cancel.
            if (!(deleteResult.CommandButtonResult >= 0 && deleteResult.CommandButtonResult < cancelButtonIndex))
            {
                return;
            }

            // Only index 0 or 1 gets past the guard, so the default branch is not reached.
            List<Occurrence> occurrences = selectedOccurrences.ToList();
            switch (deleteResult.CommandButtonResult)
            {
                case 0: // Delete only occurrences
                    OnlyDeleteOccurrences(occurrences);
                    break;
                case 1: //Delete occurrences and systems
                    DeleteOccurrencesAndSystems(occurrences);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        private void DeleteOccurrencesAndSystems(List<Occurrence> occurrences)
        {
            // Systems are deleted before occurrences. If the system service returns false, the
            // method stops, and no occurrence is deleted or announced.
            if (!deleteSystemService.DeleteSystemsAndMembers(occurrences.SelectMany(occ => occ.RootInSystems)))
            {
                return;
            }

            // Listeners are told about the removed systems before the occurrence deletion is
            // attempted.
            NotifyDeletionFor(occurrences.SelectMany(occ => occ.RootInSystems));

            // Occurrences are announced only when the component service reports success.
            if (deleteComponentService.DeleteComponents(occurrences))
            {
                NotifyDeletionFor(occurrences);
            }
        }

        private void OnlyDeleteOccurrences(List<Occurrence> occurrences)
        {
            if (deleteComponentService.DeleteComponents(occurrences))
            {
                NotifyDeletionFor(occurrences);
            }
        }

        private void SimpleDelete(string message, IEnumerable<Occurrence> selectedOccurrences)
        {
            var dialog = new WpfUtilWrapper(Scope.Views.DialogOwner);
            if (!dialog.ConfirmDelete(message))
            {
                return;
            }

            // This path does not call NotifyDeletionFor. The extension method and the SQL executer
            // carry out the delete.
            this.ErrorHandledDelete(sqlExecuter, selectedOccurrences.ToList());
        }

        /// <summary>
        /// Fires the Delete event for type T with a fixed list, then clears that type's selection.
        /// T is inferred from the argument, so systems and occurrences each reach their own
        /// channel.
        /// </summary>
        private void NotifyDeletionFor<T>(IEnumerable<T> items)
        {
            Scope.For<T>().Delete.Fire(items.ToList());
            Scope.For<T>().Selection.Clear();
        }

        private bool HasValidSelection()
        {
            // The command is disabled whenever another entity type has focus, even if occurrences
            // are still selected.
            if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
            {
                return false;
            }

            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();

            if (!selectedOccurrences.Any())
            {
                return false;
            }

            // Null entries and unsaved occurrences both make the selection invalid.
            return selectedOccurrences.All(occurrence => occurrence != null && !occurrence.IsNew);
        }

        private bool HasSufficientPermissions()
        {
            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();

            bool validArticlePermission = selectedOccurrences.All(occurrence => !occurrence.IsReadOnly(currentUser));

            // System components are allowed only with ReadWrite system rights. A selection with no
            // system component passes this check regardless of those rights.
            bool hasSufficientRights = !selectedOccurrences.Any(occurrence => occurrence.IsSystemComponent) || currentUser.SystemRights == PermissionLevel.ReadWrite;

            return validArticlePermission && hasSufficientRights;
        }
    }
}
