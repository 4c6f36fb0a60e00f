/*
 * Creates one occurrence for every pairing of a chosen room with a selected article, all under a
 * single chosen equipment list type. CanExecute requires a non-empty selection of saved articles.
 * It also requires at least one cached equipment list type allowed by those articles'
 * responsibilities, and a UserPermission at or below Limited on every article. Execute opens the
 * multi-room dialog filtered by those responsibilities. Its callback, AssignRoom, resolves the
 * default priority and owner from project settings, saves each new occurrence through the
 * occurrence Add channel, and then shows the occurrence list.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.EquipmentLists;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using System.Collections.Generic;
using System.Linq;
using SYVARO.Occurrences.ViewModels;
using SYVARO.Rooms.Dialog;
using IProject = Domain.IProject;
using Room = Domain.Room;
using Article = Domain.Article;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Occurrences.Commands
{
    public class CreateRoomOccurrenceCommand : MidafenCommand
    {
        private readonly IProject project;
        private readonly ISqlExecuter executer;

        public CreateRoomOccurrenceCommand(Mediator scope, IProject project, ISqlExecuter executer)
            : base(scope)
        {
            this.project = project;
            this.executer = executer;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ADD_ARTICLE_TO_ROOM"); }
        }

        /// <summary>
        /// Holds the distinct responsibilities of the selected articles, with nulls dropped. It is
        /// empty when no article has one, and it is recomputed from the current selection on every
        /// read.
        /// </summary>
        private IEnumerable<Responsibility> ValidResponsibilities
        {
            get
            {
                return Scope.For<Article>().Selection.Get()
                    .Select(a => a.Responsibility)
                    .Distinct()
                    .IgnoreNulls();
            }
        }

        public override bool CanExecute(object parameter)
        {
            var selectedArticles = Scope.For<Article>().Selection.Get();
            if (!selectedArticles.Any() || selectedArticles.Any(a => a.IsNew))
            {
                return false;
            }

            // The cached equipment list types are narrowed to those responsibilities. If none
            // remain, the command is disabled.
            var equipmentListType = ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>().LimitByResponsibility(ValidResponsibilities);

            if (!equipmentListType.Any())
            {
                return false;
            }

            // Each article's UserPermission must compare at or below PermissionLevel.Limited.
            return selectedArticles.All(a => a.UserPermission <= PermissionLevel.Limited);
        }

        public override void Execute(object parameter)
        {
            CommonDialogs.RoomMultipleWithEquipmentListType(Scope.Views.DialogOwner, AssignRoom, true, executer, project, ValidResponsibilities);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
            };
        }

        private void AssignRoom(IList<Room> rooms, EquipmentListType equipmentListType)
        {
            var priorityMapper = new DbItemMapperBuilder<OccurrencePriority>();
            var ownerMapper = new DbItemMapperBuilder<OccurrenceOwner>();

            // The default priority stays null when the setting is blank or whitespace, because no
            // lookup is made then. The default owner below follows the same rule.
            OccurrencePriority defaultPriority = null;
            string priorityCodeInSettings = ProjectBase.CurrentInstance.GetDefaultPriority();
            if (!string.IsNullOrWhiteSpace(priorityCodeInSettings))
            {
                defaultPriority = priorityMapper.GetItem(priorityCodeInSettings);
            }

            OccurrenceOwner defaultOwner = null;
            string ownerCodeInSettings = ProjectBase.CurrentInstance.GetDefaultOwner();
            if (!string.IsNullOrWhiteSpace(ownerCodeInSettings))
            {
                defaultOwner = ownerMapper.GetItem(ownerCodeInSettings);
            }

            // The article selection is read when the dialog calls back, not when Execute started.
            var selectedArticles = Scope.For<Article>().Selection.Get();

            // Example: choosing 2 rooms with 3 selected articles creates 6 occurrences, each with
            // Quantity 1.
            foreach (var room in rooms)
            {
                foreach (var article in selectedArticles)
                {
                    var newOccurrence = new Occurrence
                    {
                        Article = article,
                        Quantity = 1,
                        RoomEquipmentType = new RoomEquipmentType(room, equipmentListType),
                        Priority = defaultPriority,
                        Owner = defaultOwner,
                        ProjectId = project.Id
                    };

                    // Each occurrence is added and saved on its own through a persister built with
                    // null, so earlier ones stay saved if a later one fails.
                    Scope.For<Occurrence>().Add.Execute(new[] { newOccurrence }, o => new DbItemPersister<Occurrence>(null).Save(o));
                }
            }

            // The occurrence list is brought up once, after all the occurrences are created.
            Scope.Views.Show(typeof(OccurrenceListViewModel));
        }
    }
}
