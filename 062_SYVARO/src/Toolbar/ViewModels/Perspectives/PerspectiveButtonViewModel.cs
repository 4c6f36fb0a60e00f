/*
 * Backs one perspective button in the toolbar. Clicking the view or calling a load method hands
 * the callback three things: this button, a layout, and the result of invoking the factory. On a
 * click the layout is read from the user preference stored under this perspective's key, falling
 * back to the default layout's XML. SaveLayout writes under that same key. IsSelected drives the
 * foreground colour and raises a change notification for it.
 */
using System;
using System.Linq.Expressions;
using Desktop.Common;
using Desktop.Common.Perspective;
using Frontend.WPF.ViewModel;
using Infrastructure.Preferences;
using SYVARO.MainWindow.Layout;

namespace SYVARO.Toolbar.ViewModels.Perspectives
{
    public class PerspectiveButtonViewModel : ViewModelBase<Views.PerspectiveButtonView>
    {
        private readonly Action<PerspectiveButtonViewModel, Layout, ViewModelBase> onClicked;
        private readonly IUserPreferenceService userPreferenceService;
        private readonly Layout defaultLayout;
        private readonly Func<ViewModelBase> factory;
        private bool isSelected;

        public PerspectiveButtonViewModel(PerspectiveTypes perspectiveType, Views.PerspectiveButtonView view, string title, Layout defaultLayout, Func<ViewModelBase> toolbarViewModelFunc, Action<PerspectiveButtonViewModel, Layout, ViewModelBase> onClicked, IUserPreferenceService userPreferenceService)
            : base(view)
        {
            this.onClicked = onClicked;
            this.userPreferenceService = userPreferenceService;
            this.defaultLayout = defaultLayout;
            factory = toolbarViewModelFunc;
            // A click on the view loads the saved layout through OnClicked, not the default one.
            View.Clicked += OnClicked;
            PerspectiveType = perspectiveType;
            Title = title;
            PerspectiveType = perspectiveType;
        }

        public PerspectiveTypes PerspectiveType { get; private set; }

        public string Title { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // The setter notifies even when the value is unchanged, because ForegroundColor is
                // derived from isSelected and must be re-read.
                Refresh();
            }
        }

        public string ForegroundColor
        {
            // A selected button shows the accent colour and an unselected one shows white.
            get { return isSelected ? "#F16126" : "White"; }
        }

        protected virtual Layout Layout
        {
            // The preference is read again on every access, so a layout stored by SaveLayout is
            // what the next click loads. The property is virtual so a subclass can supply another
            // layout.
            get { return new PerspectivePersisterService(userPreferenceService).Load(new Key(PerspectiveType.ToString()), PerspectiveType, defaultLayout); }
        }

        public virtual void SaveLayout(string layout)
        {
            new PerspectivePersisterService(userPreferenceService).Save(new Key(PerspectiveType.ToString()), layout);
        }

        public void LoadDefaultLayout()
        {
            // The factory is invoked on each load, not once, so every callback call gets whatever
            // the factory returns at that moment.
            onClicked(this, defaultLayout, factory());
        }

        public void LoadLayout(Layout layout)
        {
            onClicked(this, layout, factory());
        }

        public void LoadThisLayout()
        {
            // Same path as a click on the view, so it loads the saved layout.
            OnClicked();
        }

        private void OnClicked()
        {
            onClicked(this, Layout, factory());
        }

        private void Refresh()
        {
            Notify(() => ForegroundColor);
        }
    }
}
