/*
 * Opens a log dialog for the first selected item in the command's mediator scope. It tries
 * articles first, then room templates, then rooms, and falls back to the general log dialog when
 * none of them has a selection. The command demands no minimum permissions.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Logs.Commands
{
    public class ShowLogCommand : DesktopCommand
    {
        public ShowLogCommand(Mediator scope = null) : base(scope)
        {
        }

        public static object VulcanWindowSource { get; set; }

        public override string Title => Language.GetLang("LANG_SHOW_LOG");

        protected override void ExecuteCore(object parameter)
        {
            // All three selections are read before branching, and the branch order decides
            // precedence: with both an article and a room selected, the article's log opens.
            var article = Scope.For<Article>().Selection.Get().FirstOrDefault();
            var roomTemplate = Scope.For<RoomTemplate>().Selection.Get().FirstOrDefault();
            var room = Scope.For<Room>().Selection.Get().FirstOrDefault();
            if (article != null)
            {
                DialogRequest.ShowArticleLogDialog(article.Id);
            }
            else if (roomTemplate != null)
            {
                DialogRequest.ShowRoomTemplateLogDialog(roomTemplate.Id);
            }
            else if (room != null)
            {
                DialogRequest.ShowRoomLogDialog(room.Id);
            }
            else
            {
                DialogRequest.ShowLogDialog();
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // An empty permission set means the command never requires a permission check before
            // it can run.
            return EmptyPermissionChecks;
        }
    }
}
