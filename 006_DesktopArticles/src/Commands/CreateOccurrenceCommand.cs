/*
 * Implements the new occurrence action on the item list. For every selected saved item on which
 * the user has at least limited rights, one occurrence for the current project is created. All
 * occurrences are saved as one batch through the occurrence Add action. On success, a refresh
 * event goes out on the global messenger and the occurrence list is shown.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// Creates one occurrence of each selected item without a room (the item list's twin of "add
    /// item to room"; 007's AssignRoomToOccurrenceWithoutRoomCommand places such occurrences later):
    /// quantity 1, the occurrence settings' priority and owner; the occurrence list is refreshed and
    /// shown.
    /// </summary>
    public class CreateOccurrenceCommand : DesktopCommand
    {
        private readonly IProject project;
        private readonly IUserPermission userPermission;
        private readonly IPerspectiveModule module;
        /// <summary>
        /// Lazy, so the persister is created only at the first save.
        /// </summary>
        private readonly System.Lazy<DbItemPersisterBase<Occurrence>> occurrencePersister;
        private readonly IOccurrenceSettingsProvider occurrenceSettingsProvider;

        public CreateOccurrenceCommand(Mediator scope, IProject project, IUserPermission userPermission, IPerspectiveModule module,
            System.Lazy<DbItemPersisterBase<Occurrence>> occurrencePersister, IOccurrenceSettingsProvider occurrenceSettingsProvider)
            : base(scope)
        {
            this.project = project;
            this.userPermission = userPermission;
            this.module = module;
            this.occurrencePersister = occurrencePersister;
            this.occurrenceSettingsProvider = occurrenceSettingsProvider;
            RefreshCanExecuteWhenSelectionChange<Article>();
            // Also re-evaluates when an item changes, because saving an item or changing its
            // permission affects the check.
            RefreshCanExecuteWhenItemChange<Article>();
        }

        public override string Title => Language.GetLang("LANG_NEW_OCCURRENCE");

        protected override bool CanExecuteCore(object parameter)
        {
            var articles = Scope.For<Article>().Selection.Get();
            // An empty selection disables the command, and a single new or unpermitted item among
            // several disables it for all of them.
            return articles.Any() && articles.All(a => !a.IsNew && a.UserPermission.HasLimitedPermission());
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() =>
            new IStaticPermissionCheck[] { new HasAtLeastLimitedEquipmentPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            // One occurrence per selected item: selecting three items gives three occurrences,
            // each with quantity 1.
            var occurrences = Scope.For<Article>().Selection.Get()
                .Select(article => new Occurrence
                {
                    Article = article,
                    Quantity = 1,
                    Priority = occurrenceSettingsProvider.GetPriority(),
                    Owner = occurrenceSettingsProvider.GetOwner(),
                    ProjectId = project.Id
                })
                .ToList();

            // ExecuteMany saves the whole list; the refresh and the view switch happen only when
            // it succeeds.
            if (Scope.For<Occurrence>().Add.ExecuteMany(occurrences, o => occurrencePersister.Value.Save(o)))
            {
                Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
                module.Views.Show(typeof(OccurrenceListViewModel));
            }
        }
    }
}
