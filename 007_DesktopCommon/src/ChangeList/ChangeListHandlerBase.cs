using System;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Domain.Services.ChangeLists;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;

namespace Desktop.Common.ChangeList
{
    /// <summary>
    /// Base of a perspective's change-list hook: subclasses subscribe to the perspective's
    /// add/edit/delete execute events and call StartChangeList when the database forces logging.
    /// The user picks the change list before the change runs; cancelling cancels the change, and
    /// the list is stopped again once the change is done.
    /// </summary>
    public abstract class ChangeListHandlerBase : IPerspectiveHook
    {
        private readonly Lazy<IDialogService> dialogService;

        protected ChangeListHandlerBase(Lazy<IChangeListService> changeListService, Lazy<IDialogService> dialogService)
        {
            ChangeListService = changeListService;
            this.dialogService = dialogService;
        }

        public abstract ModuleType Type { get; }

        protected Lazy<IChangeListService> ChangeListService { get; }

        public virtual void OnStartup(IPerspectiveModule module)
        {
        }

        public abstract void OnActivate(Mediator perspectiveScope);

        public abstract void OnDeactivate(Mediator perspectiveScope);

        protected void StartChangeList<T>(ExecuteEventArgs<T> eventArgs)
        {
            var viewModel = Frontend.Infrastructure.DI.Container.Instance.Get<ChangeListViewModel>();
            viewModel.SessionWide = false;
            dialogService.Value.ShowDialog<ChangeListView>(null, viewModel);
            if (!viewModel.DialogResult)
            {
                eventArgs.Cancel = true;
                return;
            }

            eventArgs.AddAfterEvent(info => ChangeListService.Value.Stop(ChangeListState.Instance));
        }
    }
}
