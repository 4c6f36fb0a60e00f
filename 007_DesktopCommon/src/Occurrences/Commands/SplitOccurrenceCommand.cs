/*
 * Splits each selected occurrence whose quantity is above one, through the article occurrence
 * service, after the user confirms. CanExecuteCore and ExecuteCore share HasValidSelection and
 * HasSufficientPermissions. ExecuteCore re-checks both, then stops early when any occurrence is a
 * root in systems, when the user declines, or when a real existing quantity is above one. The
 * split runs through the selection's edit executor with SplitOccurrences as the action, and a
 * RefreshOccurrencesEvent is published afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Language = Languages.Language;

namespace Desktop.Common.Occurrences.Commands
{
    public class SplitOccurrenceCommand : DesktopCommand
    {
        private readonly IUserPermission currentUser;
        /// <summary>
        /// The service is created only on the first access to Value, which happens when a split
        /// actually runs.
        /// </summary>
        private readonly Lazy<IArticleOccurrenceService> articleOccurrenceService;

        public SplitOccurrenceCommand(Mediator scope, IUserPermission currentUser, Lazy<IArticleOccurrenceService> articleOccurrenceService) : base(scope)
        {
            this.articleOccurrenceService = articleOccurrenceService;
            // Title is built from this key, and because the key is publicly settable the label can
            // be changed after construction.
            TitleConstant = "LANG_SPLIT_OCCURRENCE";
            this.currentUser = currentUser;
            RefreshCanExecuteWhenSelectionChange<Domain.Occurrence>();
            RefreshCanExecuteWhenFocusChange();
        }

        public string TitleConstant { get; set; }

        public override string Title => Language.GetLang(TitleConstant);

        protected override bool CanExecuteCore(object parameter)
        {
            return HasValidSelection() && HasSufficientPermissions();
        }

        protected override void ExecuteCore(object parameter)
        {
            // Both checks are repeated because the selection or the permissions may have changed
            // since CanExecute was last evaluated.
            if (!HasValidSelection() || !HasSufficientPermissions())
            {
                return;
            }

            var currentOccurrences = Scope.For<Domain.Occurrence>().Selection.Get();
            // Root occurrences in systems stop the command silently, before any confirmation is
            // shown.
            if (currentOccurrences.Any(occurrence => occurrence.IsRootInSystems))
            {
                return;
            }

            var confirmResult = new WpfUtilWrapper().Confirm(Language.GetLang("LANG_DO_YOU_WANT_TO_SPLIT_THE_SELECTED_OCCURRENCE"), Language.GetLang("LANG_SPLIT_OCCURRENCE"));
            if (!confirmResult)
            {
                return;
            }

            // This check runs after the confirmation, so the user confirms first and then sees the
            // warning. For example, an occurrence with Quantity 4 and RealExistingQuantity 2 is
            // refused.
            if (currentOccurrences.Any(occurrence => occurrence.RealExistingQuantity > 1))
            {
                MessageBox.Show(Language.GetLang("LANG_UNABLE_TO_SPLIT"), Language.GetLang("LANG_WARNING"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            Func<IList<Domain.Occurrence>, bool> editAction = SplitOccurrences;
            Scope.For<Domain.Occurrence>().Edit.ExecuteMany(currentOccurrences.AsList(), editAction);

            // The refresh is published no matter what result the split produced.
            GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
        }

        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<Desktop.Common.Commands.IStaticPermissionCheck>
                   {
                       new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(currentUser)
                   };
        }

        private bool SplitOccurrences(IList<Domain.Occurrence> occurrences)
        {
            // The flag starts true and is ANDed with each result, so it turns false if any split
            // fails, yet every occurrence is still attempted. An empty list returns true.
            var hasSplitted = true;
            foreach (var occurrence in occurrences)
            {
                hasSplitted &= articleOccurrenceService.Value.SplitArticleOccurrences(occurrence.Id);
            }

            return hasSplitted;
        }

        /// <summary>
        /// Requires focus on occurrences and a non-empty selection in which every item is non-null,
        /// has Quantity above 1, is not ToTender and is not a template occurrence. For example, a
        /// single selected occurrence with Quantity 1 disables the command.
        /// </summary>
        private bool HasValidSelection()
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Domain.Occurrence))
            {
                return false;
            }

            var currentSelection = Scope.For<Domain.Occurrence>().Selection.Get();
            return currentSelection.Any() && currentSelection.All(occurrence => occurrence != null
                                                                                && occurrence.Quantity > 1
                                                                                && occurrence.ToTender == false
                                                                                && occurrence.IsTemplateOccurrence == false);
        }

        /// <summary>
        /// Every selected occurrence must be writable by the user, and the user also needs the
        /// write equipment permission. This is checked on top of the limited equipment permission
        /// returned by GetMinimumPermissions.
        /// </summary>
        private bool HasSufficientPermissions()
        {
            return Scope.For<Domain.Occurrence>().Selection.Get().All(occurrence => occurrence.IsReadOnly(currentUser) == false) && new Desktop.Common.Commands.StaticRules.HasAtLeastWriteEquipmentPermission(currentUser).HasPermission;
        }
    }
}
