using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Desktop.Rooms.Occurrences;
using Domain;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Languages;

namespace Desktop.Rooms.Commands
{
    /// <summary>
    /// Opens the article dialog for the selected occurrence. The user can page through all articles
    /// used by occurrences in the shown room.
    /// </summary>
    public class OpenArticleForOccurrenceCommand : DesktopCommand
    {
        private readonly IPerspectiveModule perspectiveModule;
        private readonly IUserPermission permission;

        public OpenArticleForOccurrenceCommand(Mediator scope, IPerspectiveModule perspectiveModule,
                                               IUserPermission permission)
            : base(scope)
        {
            this.perspectiveModule = perspectiveModule;
            this.permission = permission;

            // CanExecute depends on both the selection and which entity type has focus, so both
            // changes must re-evaluate it.
            RefreshCanExecuteWhenSelectionChange<Occurrence>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_OPEN_ARTICLE"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return HasValidSelection();
        }

        /// <summary>
        /// Runs only when HasValidSelection passed: focus is on occurrences, the selection is not
        /// empty, and the first item has an article.
        /// </summary>
        protected override void ExecuteCore(object parameter)
        {
            // The checks of CanExecute should guarantee that the occurrence has an article assigned,
            // so we have no null checks here
            var article = Scope.For<Occurrence>()
                               .Selection.Get()
                               .First()
                               .Article;

            // Try find the originating view model
            var occurrencesInRoomview =
                perspectiveModule.Views.GetIfShown(typeof(OccurrencesInRoomListViewModel))?.ViewModel as
                OccurrencesInRoomListViewModel;

            // Abort (unlikely to happen, but let's check to be on the safe side)
            if (occurrencesInRoomview == null) return;

            // Abort, as there are no items to bother about
            if (occurrencesInRoomview.Items.IsNullOrEmpty()) return;

            // Get all articles having occurrences for selected room
            var list = occurrencesInRoomview.Items
                                            .Select(i => i.Item.Article)
                                            .IgnoreNulls()
                                            .ToList();

            // Add the currently selected one, if it isn't in already
            var alreadyInList = list.Any(a => a.Id == article.Id);

            // Articles are matched by Id, not by reference. The selected article goes first so it
            // is in the dialog source even if the room view lacks it.
            if (!alreadyInList)
            {
                // Insert at the beginning
                list.Insert(0, article);
            }

            // Fire request for dialog with original list as dialog's source
            GlobalMessenger.Publish(new RequestArticleDialog(article,
                                                             list,
                                                             DialogSelectionBehavior.ChangeDialogSelectedItemWhenChangingDialogSource));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastReadEquipmentPermission(permission)
            };
        }

        /// <summary>
        /// True only when occurrences have focus and the first selected occurrence has an article.
        /// ExecuteCore relies on this to skip null checks.
        /// </summary>
        private bool HasValidSelection()
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence)) return false;

            var selectionDataSource = Scope.For<Occurrence>().Selection.Get();

            if (selectionDataSource.Empty()) return false;

            var occurrence = selectionDataSource.First();
            var article = ((AbstractOccurrence)occurrence).Article;

            if (article == null) return false;

            return true;
        }
    }
}
