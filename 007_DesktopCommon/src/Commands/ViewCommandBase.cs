/*
 * Base for commands tied to a perspective module. RefreshCanExecuteWhenViewsChange makes
 * CanExecuteChanged fire whenever one of the module's views is shown or hidden.
 */
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Commands
{
    public abstract class ViewCommandBase : DesktopCommand
    {
        protected IPerspectiveModule CurrentModule { get; private set; }

        protected ViewCommandBase(Mediator scope, IPerspectiveModule currentModule)
            : base(scope)
        {
            CurrentModule = currentModule;
        }

        protected void RefreshCanExecuteWhenViewsChange()
        {
            CurrentModule.Views.Shown += x => RaiseCanExecuteChanged();
            CurrentModule.Views.Hidden += x => RaiseCanExecuteChanged();
        }
    }
}
