/*
 * Creates occurrences that place every selected article in each room the user picks.
 * CanExecuteCore enables the command only when the article selection is non-empty, holds no
 * article flagged IsNew, at least one cached equipment list type applies to the articles'
 * responsibility codes, and every article grants limited permission. ExecuteCore publishes a
 * multiple-room dialog request with AssignRoom as its callback. AssignRoom then builds one
 * occurrence per room and article pair, saves them all in one add operation, publishes a refresh
 * and shows the occurrence list view.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Domain;
using Domain.Services.EquipmentLists;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;
 
namespace Desktop.Common.Occurrences.Commands
{
    public class CreateRoomOccurrenceOfItemCommand : DesktopCommand
    {
        private readonly IProject project;
        private readonly IUserPermission userPermission;
        private readonly IPerspectiveModule module;
        private readonly IItemCache cache;
        /// <summary>
        /// Lazy, so the persister is created only when AssignRoom first reads Value.
        /// </summary>
        private readonly System.Lazy<DbItemPersisterBase<Occurrence>> occurrencePersister;
        private readonly IEquipmentListService equipmentListService;
        private readonly IOccurrenceSettingsProvider occurrenceSettingsProvider;
 
        public CreateRoomOccurrenceOfItemCommand(
            Mediator scope,
            IProject project,
            IUserPermission userPermission,
            IPerspectiveModule module,
            IItemCache cache,
            System.Lazy<DbItemPersisterBase<Occurrence>> occurrencePersister,
            IEquipmentListService equipmentListService,
            IOccurrenceSettingsProvider occurrenceSettingsProvider)
            : base(scope)
        {
            this.project = project;
            this.userPermission = userPermission;
            this.module = module;
            this.cache = cache;
            this.occurrencePersister = occurrencePersister;
            this.equipmentListService = equipmentListService;
            this.occurrenceSettingsProvider = occurrenceSettingsProvider;
 
            // CanExecuteCore depends on both the article selection and the articles' own state, so
            // a change to either triggers a re-evaluation.
            RefreshCanExecuteWhenSelectionChange<Article>();
            RefreshCanExecuteWhenItemChange<Article>();
        }
 
        public override string Title => Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_ARTICLE_TO_ROOM");
 
        /// <summary>
        /// Recomputed from the current selection on every read: the responsibilities of the
        /// selected articles, made distinct and passed through IgnoreNulls. For example, three
        /// articles where two share responsibility R yield R once.
        /// </summary>
        private IEnumerable<Responsibility> ValidResponsibilities
        {
            get { return Scope.For<Article>().Selection.Get().Select(a => a.Responsibility).Distinct().IgnoreNulls(); }
        }
 
        protected override bool CanExecuteCore(object parameter)
        {
            var articles = Scope.For<Article>().Selection.Get();
 
            // An empty selection, or any article flagged IsNew, disables the command before the
            // costlier checks run.
            if (!articles.Any() || articles.Any(a => a.IsNew))
            {
                return false;
            }
 
            // The cached equipment list types are filtered by the responsibility codes of the
            // selection; if the filter leaves none, the command is disabled.
            if (!equipmentListService.FilterApplicableEquipmentListTypes(cache.Items<EquipmentListType>(), ValidResponsibilities.Select(r => r.Code)).AsList().Any())
            {
                return false;
            }
 
            // A single selected article without limited permission is enough to disable the
            // command.
            return articles.All(a => a.UserPermission.HasLimitedPermission());
        }
 
        protected override void ExecuteCore(object parameter)
        {
            // No equipment list type or room is preset; the dialog receives the valid
            // responsibilities and the title, and later calls AssignRoom with the chosen rooms and
            // list type.
            Messenger.GlobalMessenger.Publish(new RequestSelectMultipleRoomsDialog(this.AssignRoom, ValidResponsibilities, Infrastructure.Syntax.Maybe<EquipmentListType>.Nothing, Infrastructure.Syntax.Maybe<Room>.Nothing, Title));
        }
 
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // This check looks only at the user's equipment rights, not at the selected articles.
            return new List<IStaticPermissionCheck>
            {
                new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(userPermission)
            };
        }
 
        private void AssignRoom(IList<Room> rooms, EquipmentListType equipmentListType)
        {
            var persister = this.occurrencePersister.Value;
 
            // The selection is read again when the dialog calls back, so it reflects the selection
            // at that moment rather than when the dialog opened.
            var articles = Scope.For<Article>().Selection.Get();
            var occurrences = new List<Occurrence>();
            // ExecuteMany is handed an empty list; the occurrences are built inside the delegate,
            // and the delegate's result is the persister's Save result.
            this.Scope.For<Occurrence>().Add.ExecuteMany(new List<Occurrence>(), dummy =>
            {
                foreach (var room in rooms)
                {
                    foreach (var article in articles)
                    {
                        // Each pair gets quantity 1, the project id, and a priority and owner
                        // fetched from the settings provider for each occurrence. For example, 2
                        // rooms and 3 articles produce 6 occurrences.
                        var occurrence = new Occurrence
                        {
                            Article = article,
                            Quantity = 1,
                            RoomEquipmentType = new RoomEquipmentType(room, equipmentListType),
                            Priority = this.occurrenceSettingsProvider.GetPriority(),
                            Owner = this.occurrenceSettingsProvider.GetOwner(),
                            ProjectId = this.project.Id
                        };
                        occurrences.Add(occurrence);
                    }
                }
                // All occurrences are saved together in one Save call after both loops finish.
                return persister.Save(occurrences);
            });
 
            // The result of ExecuteMany is not checked, so the refresh and the view switch happen
            // whatever the add returned.
            Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
            this.module.Views.Show(typeof(OccurrenceListViewModel));
        }
    }
}
