/*
 * Promotes the single selected occurrence to be the system component of one of the systems it
 * belongs to. GetValidSelection chains a selection check and a permission check, each returning a
 * Maybe of ValidSelection, so CanExecuteCore and ExecuteCore use the same rule. The permission
 * step narrows the candidate systems to those writable by the user. ExecuteCore picks the lone
 * remaining system directly or asks through a selection dialog, then calls the promote service and
 * publishes a structure-change event only when it reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Systems.DialogServices;
using Domain;
using Domain.Services.Systems;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Languages;

namespace Desktop.Systems.Commands {
    public class PromoteToSystemComponentCommand : DesktopCommand {
        public PromoteToSystemComponentCommand(
            Mediator scope,
            Lazy<IPromoteToSystemComponentService> service,
            Lazy<SelectSystemDialogService> dialogService,
            IUser currentUser)
            : base(scope) {
            this.service = service;
            this.dialogService = dialogService;
            this.currentUser = currentUser;

            // Focus and occurrence selection are the inputs to GetValidSelection, so changes to
            // either refresh availability.
            RefreshCanExecuteWhenFocusChange();
            RefreshCanExecuteWhenSelectionChange<Occurrence>();
        }

        private readonly Lazy<IPromoteToSystemComponentService> service;
        private readonly Lazy<SelectSystemDialogService> dialogService;
        private readonly IUser currentUser;

        // The permission checks are in CanExecuteCore.
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        public override string Title {
            get { return Language.GetLang("LANG_CONVERT_TO_SYSTEM_COMPONENT"); }
        }

        protected override bool CanExecuteCore(object parameter) {
            // Enabled only when both chained checks produce a value.
            return GetValidSelection().HasValue;
        }

        protected override void ExecuteCore(object parameter) {
            Maybe<ValidSelection> maybeValidSelection = GetValidSelection();
            if (!maybeValidSelection.HasValue)
                return;

            var systems = maybeValidSelection.Value.Systems.AsList();
            Occurrence occurrence = maybeValidSelection.Value.Occurrence;
            Domain.System system = null;
            // Example: an occurrence in three systems, two of them read-only for the user, leaves
            // one writable system, which is used without a dialog. With two writable systems the
            // dialog is shown.
            if (systems.Count == 1)
                system = systems.First();
            else
                dialogService.Value.Show(systems, s => { system = s; });

            // System stays null unless the dialog invoked its callback, and then nothing is
            // promoted.
            if (system == null)
                return;
            if (service.Value.Promote(occurrence, system))
                Messenger.GlobalMessenger.Publish(new SystemStructureChangeEvent(system));
        }

        private Maybe<ValidSelection> GetValidSelection() {
            // HasSufficientPermissions runs on the selection result and returns its own narrowed
            // ValidSelection, or Nothing.
            return HasValidSelection().TakeMaybe(HasSufficientPermissions);
        }

        /// <summary>
        /// Produces a selection only for a focused occurrence list with exactly one item that
        /// belongs to at least one system.
        /// </summary>
        private Maybe<ValidSelection> HasValidSelection() {
            if (Scope.Focus.GetFocusedEntityType() != typeof (Occurrence))
                return Maybe<ValidSelection>.Nothing;
            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();
            if (selectedOccurrences.Count != 1)
                return Maybe<ValidSelection>.Nothing;
            Occurrence selectedOccurrence = selectedOccurrences.First();
            IList<Domain.System> memberOfSystems = selectedOccurrence.MemberOfSystems;
            if (!memberOfSystems.HasAny())
                return Maybe<ValidSelection>.Nothing;

            var result = Maybe.AThing(new ValidSelection {
                Occurrence = selectedOccurrence,
                Systems = memberOfSystems
            });
            return result;
        }

        /// <summary>
        /// Needs exact Write system rights and a writable occurrence. The result keeps only systems
        /// not read-only for the user, and fails if none remain.
        /// </summary>
        private Maybe<ValidSelection> HasSufficientPermissions(ValidSelection validSelection) {
            if (currentUser.SystemRights != PermissionLevel.Write)
                return Maybe<ValidSelection>.Nothing;
            if (validSelection.Occurrence.IsReadOnly(currentUser))
                return Maybe<ValidSelection>.Nothing;
            var systemList = validSelection.Systems.Where(s => !s.IsReadOnly(currentUser)).AsList();
            if (!systemList.Any())
                return Maybe<ValidSelection>.Nothing;

            var result = Maybe.AThing(new ValidSelection {
                Occurrence = validSelection.Occurrence,
                Systems = systemList
            });
            return result;
        }

        /// <summary>
        /// Carries the chosen occurrence and its candidate systems between the two checks and into
        /// ExecuteCore.
        /// </summary>
        private sealed class ValidSelection {
            public Occurrence Occurrence { get; set; }
            public IEnumerable<Domain.System> Systems { get; set; }
        }
    }
}
