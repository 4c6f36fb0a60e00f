using System;
using System.Xaml;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Panes
{
    /// <summary>
    ///     Base view model for all view models that are shown in dockable content panes. May not be shown in the Documents
    ///     section of the DockPanel.
    /// </summary>
    /// <typeparam name="T">Type of the <see cref="IView" /> that the ViewModel is associated with.</typeparam>
    public abstract class BasePaneViewModel<T> : ViewModelBase<T>, IPaneViewModel
        where T : IView
    {
        private readonly object initLocker = new object();

        private ITitleBuilder titleController;

        protected BasePaneViewModel(T view, Mediator scope, IPerspectiveModule currentPerspective) : base(view)
        {
            Scope = scope;
            CurrentPerspective = currentPerspective;
            CanClosePane = true;
        }

        /// <summary>
        ///     Gets the name of the pane. This also the default title of the pane.
        /// </summary>
        protected abstract string PaneName { get; }

        #region IPaneViewModel

        public bool CanClosePane { get; set; }

        public bool IsPaneVisible { get; set; }

        public virtual PaneDockPosition DefaultPaneDockPosition => PaneDockPosition.Right;

        public string SerializationTag => GuidToPaneConfigurationMap.GetSerializationTagForType(GetType());

        public Title Title => TitleController.Title;

        /// <summary>
        ///     Gets the text that will be shown as a replacement for the View if <see cref="HideContent" /> is true.
        /// </summary>
        public virtual string ContentHiddenText => string.Empty;

        public virtual bool HideContent => false;

        IView IPaneViewModel.View => View;

        #endregion

        #region IInitializable

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void Initialize()
        {
            // Cheap unlocked check so repeated calls skip the lock once initialization has
            // finished.
            if (IsInitialized)
            {
                return;
            }

            lock (initLocker)
            {
                // Checked again under the lock because another thread may have finished
                // initializing while this one waited.
                if (IsInitialized)
                {
                    return;
                }

                // Subscriptions come first because OnInitialize may rely on scope updates that
                // only arrive once the handlers are attached.
                OnSubscribeToEvents(); // OnInitialize() might use certain functionalities (UpdateFromScope() ) which need to be subscribed
                OnInitialize();
                OnInitialDataLoad();

                // Set only after all three steps succeed, so an exception in any of them leaves
                // the pane uninitialized and the next call retries from the start.
                IsInitialized = true;
            }
        }

        public bool IsInitialized { get; private set; }

        #endregion

        #region IFocusable

        public bool CanFocus()
        {
            return true;
        }

        public void OnFocused()
        {
            Focused();
        }

        protected abstract void Focused();

        #endregion

        /// <summary>
        ///     Called when pane is made visible or hidden.
        /// </summary>
        public virtual void OnIsVisibleChanged()
        {
        }

        /// <summary>
        ///     Called when pane is closed or attempted to be closed
        /// </summary>
        /// <returns>True if the close was successful, false if vetoed (e.g. unsaved work)</returns>
        public bool TryClose(CanAbort canAbort)
        {
            // With CanAbort.No the pane may veto via CanClose; any other value skips that check
            // and always closes.
            if (canAbort == CanAbort.No && !CanClose())
            {
                return false;
            }

            // Order is closing hook, detach handlers, close the view, then closed hook; OnClosed
            // runs with no subscriptions left.
            OnClosing();
            OnUnsubscribeFromEvents();

            Close();

            OnClosed();

            return true;
        }

        public override bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Built on first access and then cached, so an override of CreateTitleController runs at
        /// most once per instance.
        /// </summary>
        protected virtual ITitleBuilder TitleController => titleController ?? (titleController = CreateTitleController());

        protected Mediator Scope { get; }

        protected IPerspectiveModule CurrentPerspective { get; }

        /// <summary>
        ///     Create the title builder for this view model.
        /// </summary>
        protected virtual ITitleBuilder CreateTitleController()
        {
            return new PaneNameOnlyTitleBuilder(PaneName);
        }

        /// <summary>
        ///     If all view models need to react to the <see cref="OnClosed" /> event, they should override this method.
        /// </summary>
        protected virtual void OnClosed()
        {
        }

        /// <summary>
        ///     If all view models need to react to the <see cref="OnClosing" /> event, they should override this method.
        /// </summary>
        protected virtual void OnClosing()
        {
        }

        /// <summary>
        ///     If all view models need to react to the <see cref="OnShown" /> event, they should override this method.
        /// </summary>
        protected virtual void OnShown()
        {
        }

        #region EventSubscription

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            CurrentPerspective.Views.Shown += OnViewShown;
            CurrentPerspective.Views.Hidden += OnViewsHidden;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            // Removes every handler this instance registered on the scope, not just the ones added
            // in OnSubscribeToEvents.
            Scope.RemoveAllHandlersFor(this);
            CurrentPerspective.Views.RemoveHandlersFor(this);
        }

        private void OnViewsHidden(IPaneContainerViewModel<IView> viewModel)
        {
            // Runs for any hidden pane container, not only the one holding this view model.
            viewModel.Unload();
        }

        private void OnViewShown(IPaneContainerViewModel<IView> viewModel)
        {
            // Shown fires for every pane in the perspective; only react when it is this pane.
            if (viewModel.ViewModel == this)
            {
                OnShown();
            }
        }

        #endregion
    }
}
