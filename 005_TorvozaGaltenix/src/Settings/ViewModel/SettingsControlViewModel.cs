/*
 * Relays the view's Add, Edit and Delete commands unchanged through its own events to whoever owns
 * the settings table. DeleteVisibility, AddVisibility and HasSelection are set by that owner and
 * exposed for binding.
 */
using System;
using System.Windows;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Settings.View;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsControlViewModel : ViewModelBase<SettingsControlView>
    {
        private bool hasSelection;

        /// <summary>
        /// Never set in the constructor, so it starts as default(Visibility), which is Visible.
        /// </summary>
        private Visibility deleteVisibility;

        private Visibility addVisibility;

        public SettingsControlViewModel(SettingsControlView view)
            : base(view)
        {
            view.Add += View_Add;
            view.Edit += View_Edit;
            view.Delete += View_Delete;
            // Written to the field, so no change notification is raised at construction.
            addVisibility = Visibility.Visible;
        }

        public event Action Add;

        public event Action Edit;

        public event Action Delete;

        public Visibility DeleteVisibility
        {
            get { return deleteVisibility; }
            set { deleteVisibility = value; Notify(() => DeleteVisibility); }
        }

        public Visibility AddVisibility
        {
            get { return addVisibility; }
            set { addVisibility = value; Notify(() => AddVisibility); }
        }

        public bool HasSelection
        {
            get { return hasSelection; }
            set { hasSelection = value; Notify(() => HasSelection); }
        }

        private void View_Delete()
        {
            Delete();
        }

        private void View_Edit()
        {
            Edit();
        }

        private void View_Add()
        {
            Add();
        }
    }
}
