/*
 * Shared base for the article import and export commands. Its constructor registers an
 * after-execute handler, so each derived command publishes a RefreshArticlesEvent on the global
 * messenger after it runs, with no code of its own.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Desktop.Common;
using Desktop.Common.Events;
using static Frontend.Infrastructure.Notification.Messenger;

namespace Desktop.Articles.Commands
{
    public abstract class ArticleImportExportCommandBase : DesktopCommand
    {
        protected ArticleImportExportCommandBase(Mediator scope)
            :base(scope)
        {
            // Derived constructors must chain to this one, so every subclass gets the handler. The
            // handler ignores its argument.
            RegisterAfterExecuteHandler(
                _ => FireRefreshArticlesEvent()
            );
        }

        private void FireRefreshArticlesEvent()
        {
            GlobalMessenger.Publish(
                new RefreshArticlesEvent()
            );
        }
    }
}
