/*
 * Asks a running ArchiCAD instance, through the WCF client, to select the element that matches the
 * first selected occurrence's room and article. The command is enabled only when that occurrence
 * is saved, has an article and a room, and the client reports a running instance.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Wcf;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Occurrences.Commands
{
    public class ShowOccurrenceInArchiCADCommand : DesktopCommand
    {
        private readonly IDbToArchiCadWcfClient wcfClient;
        private readonly IUserPermission permission;

        public override string Title { get; } = Language.GetLang("LANG_SHOW_IN_ARCHICAD");

        public ShowOccurrenceInArchiCADCommand(Mediator scope, IDbToArchiCadWcfClient wcfClient, IUserPermission permission) : base(scope)
        {
            this.wcfClient = wcfClient;
            this.permission = permission;
            RefreshCanExecuteWhenSelectionChange<Domain.Occurrence>();
        }

        /// <summary>
        /// The client is queried on every read, and the result is not cached.
        /// </summary>
        public bool IsConnectedToArchiCAD => wcfClient.CadInstanceIsRunning();

        protected override bool CanExecuteCore(object parameter)
        {
            // Only the first selected occurrence is checked, and any further selected items are
            // ignored. An empty selection disables the command.
            var selection = Scope.For<Domain.Occurrence>().Selection.Get();
            if (selection.Any() == false)
            {
                return false;
            }

            var isOccurrenceSaved = selection.First().IsNew == false;
            var hasArticleAssigned = selection.First().Article != null;
            // RoomId must be positive, and 0 counts as no room.
            var hasRoomAssigned = selection.First().RoomId > 0;

            return isOccurrenceSaved && hasArticleAssigned && hasRoomAssigned && IsConnectedToArchiCAD;
        }

        protected override void ExecuteCore(object parameter)
        {
            // FirstOrDefault tolerates a selection that has emptied since CanExecute. Article.Id
            // relies on the article check made in CanExecuteCore.
            var occurrence = Scope.For<Domain.Occurrence>().Selection.Get().FirstOrDefault();
            if (occurrence != null)
            {
                wcfClient.SelectOccurrenceByRoomAndArticle(occurrence.RoomId, occurrence.Article.Id);
            }
        }

        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new Desktop.Common.Commands.StaticPermissionChecks
                   {
                       new Desktop.Common.Commands.StaticRules.HasAtLeastReadEquipmentPermission(permission)
                   };
        }
    }
}
