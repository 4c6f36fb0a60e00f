/*
 * Splits selected article occurrences through ArticleOccurrenceProvider, then broadcasts a refresh
 * of occurrence views. CanExecute and Execute share two guards: a valid selection and sufficient
 * rights. Execute then adds further checks in a fixed order: any occurrence that is root in
 * systems stops it silently, the user must confirm, and any occurrence with RealExistingQuantity
 * above one stops it with a warning. Only after all of these pass is each occurrence split by id
 * and the refresh event published.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Occurrences;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Torvoza.Galtenix.Language;
using Messenger = Frontend.Infrastructure.Notification.Messenger;

namespace SYVARO.Occurrences.Commands
{
    public class SplitOccurrenceCommand : MidafenCommand
    {
        #region constructors

        public SplitOccurrenceCommand(
            Mediator scope,
            string title,
            IUserPermission currentUser,
            ISqlExecuter sqlExecuter,
            IProject project) : base(scope)
        {
            this.project = project;
            // Title comes from the caller here, whereas the other commands in this document look
            // up a fixed language key.
            Title = title;
            this.currentUser = currentUser;
            this.sqlExecuter = sqlExecuter;
        }

        #endregion

        #region public methods
        
        public override string Title { get; }

        public override bool CanExecute(object parameter)
        {
            return HasValidSelection() && HasSufficientPermissions();
        }

        public override void Execute(object parameter)
        {
            // The guards are checked again here, so a call to Execute on a selection that no
            // longer qualifies does nothing.
            if (!HasValidSelection() || !HasSufficientPermissions())
            {
                return;
            }

            ReadOnlyCollection<Occurrence> occurrences = Scope.For<Occurrence>().Selection.Get();

            // Any root occurrence aborts the whole command with no message, before the user is
            // asked anything.
            if (occurrences.Any(occurrence => occurrence.IsRootInSystems))
            {
                return;
            }

            var midafen2WpfUtilWrapper = new WpfUtilWrapper(Scope.Views.DialogOwner);
            // Declining the confirmation leaves every occurrence unchanged.
            if (!midafen2WpfUtilWrapper.Confirm(Language.GetLang("LANG_DO_YOU_WANT_TO_SPLIT_THE_SELECTED_OCCURRENCE"), Language.GetLang("LANG_SPLIT_OCCURRENCE")))
            {
                return;
            }

            // This check comes after the confirmation, so the user can confirm and still get the
            // warning; for example, Quantity 3 with RealExistingQuantity 2 passes
            // HasValidSelection but is refused here.
            if (occurrences.Any(occurrence => occurrence.RealExistingQuantity > 1))
            {
                MessageBox.Show(Language.GetLang("LANG_UNABLE_TO_SPLIT"), Language.GetLang("LANG_WARNING"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            SplitOccurrences(occurrences.ToList());
            // The refresh is published once after all splits, not once per occurrence.
            Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
        }

        #endregion

        #region protected methods

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastLimitedEquipmentPermission(currentUser)
            };
        }
               
        #endregion

        #region private methods

        private void SplitOccurrences(IList<Occurrence> occurrences)
        {
            // One provider is created for each split run and reused for every occurrence in the
            // list.
            var occurrenceProvider = new ArticleOccurrenceProvider(sqlExecuter, project);

            foreach (Occurrence occurrence in occurrences)
            {
                occurrenceProvider.SplitArticleOccurrences(occurrence.Id);
            }
        }

        private bool HasValidSelection()
        {
            ReadOnlyCollection<Occurrence> valid = Scope.For<Occurrence>().Selection.Get();

            if (valid.Any())
            {
                // Each selected item must be non-null, have a Quantity above one, not be marked
                // ToTender and not be a template occurrence; an empty selection returns false,
                // since All over nothing would be true.
                return valid.All(occurrence => occurrence != null &&
                                               occurrence.Quantity > 1 &&
                                               !occurrence.ToTender &&
                                               !occurrence.IsTemplateOccurrence);
            }

            return false;
        }

        private bool HasSufficientPermissions()
        {
            // Both tests must hold: no selected occurrence may be read-only for currentUser, and
            // the user must have equipment write permission. This write check is separate from the
            // Limited check in GetMinimumPermissions.
            return Scope.For<Occurrence>().Selection.Get().All(occurrence => !occurrence.IsReadOnly(currentUser)) &&
                   new HasEquipmentWritePermission(currentUser).HasPermission;
        }

        #endregion

        #region private fields

        private readonly IUserPermission currentUser;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IProject project;

        #endregion

    }
}
