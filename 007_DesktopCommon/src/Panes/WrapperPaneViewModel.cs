using System;
using System.Windows.Controls;
using Desktop.Common.PaneTitles;
using Desktop.Common.Perspective;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Panes
{
    /// <summary>
    /// A pane that shows another pane, the one GetPaneFor chooses for the focused entity type; a
    /// focus on a type it has no pane for keeps the current one.
    /// </summary>
    public abstract class WrapperPaneViewModel : IPaneViewModel
    {
        private readonly WrapperPaneView view = new WrapperPaneView();
        private bool isPaneVisible;

        protected WrapperPaneViewModel(Mediator scope)
        {
            Scope = scope;
            Title = new Title(string.Empty, title => CurrentPane?.Title?.FullTitle ?? title.PaneName);
            scope.Focus.Changed += OnFocusChanged;
        }

        public Mediator Scope { get; }

        /// <summary>The pane shown now; null until a focused type has one.</summary>
        public IPaneViewModel CurrentPane { get; private set; }

        public IView View => view;

        public Title Title { get; }

        public string SerializationTag => GuidToPaneConfigurationMap.GetSerializationTagForType(GetType());

        public bool CanClosePane => true;

        public bool IsPaneVisible
        {
            get { return isPaneVisible; }
            set
            {
                isPaneVisible = value;
                if (CurrentPane != null)
                {
                    CurrentPane.IsPaneVisible = value;
                }
            }
        }

        public virtual PaneDockPosition DefaultPaneDockPosition => PaneDockPosition.Right;

        /// <summary>The pane for the focused entity type, or null when there is none.</summary>
        public abstract IPaneViewModel GetPaneFor(Type focusedType);

        public bool TryClose(CanAbort canAbort)
        {
            if (CurrentPane != null && !CurrentPane.TryClose(canAbort))
            {
                return false;
            }

            Scope.Focus.Changed -= OnFocusChanged;
            return true;
        }

        public bool CanFocus()
        {
            return CurrentPane?.CanFocus() ?? false;
        }

        public void OnFocused()
        {
            CurrentPane?.OnFocused();
        }

        public void OnIsVisibleChanged()
        {
            if (IsPaneVisible)
            {
                Show(GetPaneFor(Scope.Focus.GetFocusedEntityType()));
            }

            CurrentPane?.OnIsVisibleChanged();
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            if (IsPaneVisible)
            {
                Show(GetPaneFor(e.EntityType));
            }
        }

        private void Show(IPaneViewModel pane)
        {
            if (pane == null || ReferenceEquals(pane, CurrentPane))
            {
                return;
            }

            if (CurrentPane != null)
            {
                CurrentPane.IsPaneVisible = false;
                CurrentPane.OnIsVisibleChanged();
            }

            CurrentPane = pane;
            view.Content = pane.View;
            pane.IsPaneVisible = true;
            pane.OnIsVisibleChanged();
            // The full title is the shown pane's; setting the selection part raises its change.
            Title.SelectionTitle = pane.Title?.SelectionTitle;
        }

        /// <summary>The wrapper's view: the current pane's view.</summary>
        private sealed class WrapperPaneView : ContentControl, IView
        {
        }
    }
}
