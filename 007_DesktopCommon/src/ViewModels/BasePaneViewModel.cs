/*
 * Base for dockable pane view models. It listens to the scope's Shown event and calls OnShown only
 * when the shown container holds this instance. The title builder is created lazily through an
 * overridable factory that by default shows just PaneName. SerializationTag finds this type's key
 * in GuidToTypeMap. TryClose runs the closing hooks in a fixed order.
 */
using Desktop.Common.Panes;
using System;
using System.Linq;
using Desktop.Common.Notification;
using Desktop.Common.PaneTitles;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.ViewModels
{
    public abstract class BasePaneViewModel<T> : ViewModelBase<T>, IPaneViewModel where T : IView
    {
        private ITitleBuilder titleController;

        protected abstract string PaneName { get; }

        /// <summary>
        /// The scope is dereferenced at once, so unlike ToolbarViewModel a null scope throws here
        /// instead of falling back to the global mediator.
        /// </summary>
        protected BasePaneViewModel(T view, Mediator scope) : base(view)
        {
            Scope = scope;
            Scope.Views.Shown += OnViewShown;
            CanClosePane = true;
        }

        public bool CanClosePane { get; set; }

        protected virtual ITitleBuilder TitleController
        {
            get
            {
                // Built on first access through the virtual CreateTitleController, so an override
                // can read subclass state that the base constructor had not set up yet.
                if (titleController == null)
                {
                    titleController = CreateTitleController();
                }
                return titleController;
            }
        }

        public bool IsPaneVisible { get; set; }

        public virtual PaneDockPosition DefaultPaneDockPosition => PaneDockPosition.Right;

        public string SerializationTag
        {
            get
            {
                // Throws when no entry maps to this exact runtime type; if several keys map to it,
                // the first one found is used.
                if (GuidToTypeMap.GuidToTypeMapping.All(x => x.Value != this.GetType()))
                {
                    throw new InvalidOperationException("Couldn't find a serializtion Guid for type: " + this.GetType().Name + ". Make sure that MidafenViewModel.GuidToTypeMapping has an entry for it.");
                }
                return GuidToTypeMap.GuidToTypeMapping.First(x => x.Value == this.GetType()).Key;
            }
        }

        protected Mediator Scope { get; private set; }

        public Title Title => TitleController.Title;

        public bool CanFocus()
        {
            return true;
        }

        public void OnFocused()
        {
            Focused();
        }

        public virtual void OnIsVisibleChanged()
        {
        }

        /// <summary>
        /// CanClose is consulted only when canAbort is CanAbort.No; any other value closes without
        /// asking.
        /// </summary>
        public bool TryClose(CanAbort canAbort)
        {
            if (canAbort == CanAbort.No && !CanClose())
            {
                return false;
            }

            // Order: OnClosing runs while handlers are still attached, then all scope handlers for
            // this instance are removed, then the view closes, and OnClosed runs last.
            OnClosing();
            UnscubscribeFromEvents();
            Close();
            OnClosed();

            return true;
        }

        protected virtual ITitleBuilder CreateTitleController()
        {
            return new PaneNameOnlyTitleBuilder(this.PaneName);
        }

        protected virtual bool CanClose()
        {
            return true;
        }
        protected virtual void OnClosed()
        {
        }

        protected virtual void OnClosing()
        {
        }

        protected virtual void OnShown()
        {
        }

        protected abstract void Focused();

        protected virtual void OnUnsubscribeFromEvents()
        {
        }

        /// <summary>
        /// Removes every mediator handler registered for this instance before running the subclass
        /// hook.
        /// </summary>
        protected void UnscubscribeFromEvents()
        {
            Scope.RemoveAllHandlersFor(this);
            OnUnsubscribeFromEvents();
        }

        IView IPaneViewModel.View => View;

        /// <summary>
        /// Reference comparison, so only the container that holds this exact view model triggers
        /// OnShown.
        /// </summary>
        private void OnViewShown(IPaneContainerViewModel<IView> viewModel)
        {
            if (viewModel.ViewModel == this)
            {
                OnShown();
            }
        }
    }
}
