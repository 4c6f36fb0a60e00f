/*
 * Copies the selected occurrences, announces the copies and selects them in place of the
 * originals. The command is enabled only when occurrences have focus and the selection is
 * non-empty. No selected item may be null, marked ToTender or a template occurrence, and none may
 * be read-only for the current user. The user also needs at least write equipment permission.
 * ExecuteCore checks the same conditions again before copying, and the copy service is created
 * lazily on first use.
 */
using Domain;
using System;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;
using Languages;
using Frontend.Infrastructure;
using Infrastructure.Extensions;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Desktop.Common.Events;
using Domain.Services.Systems;

namespace Desktop.Common.Occurrences.Commands
{
	public sealed class CopyOccurrenceCommand : DesktopCommand
	{
        private readonly IUserPermission currentUser;
        /// <summary>
        /// Lazy, so CopyOccurrenceService is only built when the first copy is made through Value.
        /// </summary>
        private readonly Lazy<CopyOccurrenceService> service;

		public CopyOccurrenceCommand(Mediator scope, IUserPermission currentUser, Lazy<CopyOccurrenceService> service) 
			: base(scope)
		{
            this.service = service;
            TitleConstant = "LANG_COPY";
            ContextMenuGestureText = "CTRL+C";

            this.currentUser = currentUser;

			this.RefreshCanExecuteWhenSelectionChange<Occurrence>();
			this.RefreshCanExecuteWhenFocusChange();
		}

        public string TitleConstant { get; set; }
        /// <summary>
        /// Computed on each read, so assigning TitleConstant later changes the title shown.
        /// </summary>
        public override string Title => Language.GetLang(TitleConstant);

        protected override bool CanExecuteCore(object parameter)
        {
            // The order matters: HasSufficientPermissions dereferences every selected occurrence.
            // Because of the short-circuit it runs only after HasValidSelection has ruled out null
            // items.
            return HasValidSelection() && HasSufficientPermissions();
        }

		protected override void ExecuteCore(object parameter)
		{
            if (!HasValidSelection() || !HasSufficientPermissions())
            {
                return;
            }

            var selectedOccurrence = Scope.For<Occurrence>().Selection.Get();
            var newItems = new List<Occurrence>();
            foreach (var item in selectedOccurrence)
            {
                newItems.Add(service.Value.CopyOccurrence(item));
            }

            // The add notification goes out first, then the refresh event, and only then does the
            // selection move to the copies.
            Scope.For<Occurrence>().Add.FireAfter(newItems);
            RefreshOccurrencesEvent refrshEvnt = new RefreshOccurrencesEvent(true);
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish<RefreshOccurrencesEvent>(refrshEvnt);
            Scope.For<Occurrence>().Selection.Set(newItems);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            var permissions = new List<IStaticPermissionCheck>
                              {
                                  new HasAtLeastLimitedEquipmentPermission(currentUser)
                              };

            return permissions;
        }

        private bool HasValidSelection()
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
            {
                return false;
            }

            var selectedOccurrence = Scope.For<Occurrence>().Selection.Get();

            if (!selectedOccurrence.Any())
            {
                return false;
            }

            bool occurrencesCanBeCopied = selectedOccurrence.All(occurrence => occurrence != null && !occurrence.ToTender && !occurrence.IsTemplateOccurrence);

            return occurrencesCanBeCopied;
        }

        private bool HasSufficientPermissions()
        {
            bool hasEquipmentWritePermission = new HasAtLeastWriteEquipmentPermission(user: currentUser).HasPermission;

            bool occurrencesCanBeEditet = Scope.For<Occurrence>().Selection.Get().All(occurrence => !occurrence.IsReadOnly(user: currentUser));

            bool hasPermissions = occurrencesCanBeEditet && hasEquipmentWritePermission;

            return hasPermissions;
        }
    }
}
