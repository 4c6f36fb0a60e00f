/*
 * Drives one top-level entry in the settings menu and its list of sub-entries. Clicking the entry
 * toggles it between selected and unselected, which shows or collapses its sub-entries. Hovering
 * changes the text color. A sub-entry's selection is passed upward through SubmenuSelected, and
 * the owner can pass a selection back down with OnSubmenuSelected so every sub-entry can react to
 * it.
 */
using Torvoza.Galtenix.Settings.View;
using Infrastructure.Extensions;
using PGK.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsMenuEntryViewModel : ViewModelBase<SettingsMenuEntryView>
    {
        private bool selected = false;
        private bool isHovered = false;

        /// <summary>
        /// The constructor replaces this empty list with the given sub-entries.
        /// </summary>
        private readonly IEnumerable<SettingsSubMenuEntryViewModel> subMenues = new List<SettingsSubMenuEntryViewModel>();

        public SettingsMenuEntryViewModel(SettingsMenuEntryView view, string name, IEnumerable<SettingsSubMenuEntryViewModel> subEntries) : base(view)
        {
            View.Clicked += View_Clicked;
            View.Hover += (hover) =>
            {
                isHovered = hover;

                Notify(() => Foreground);
            };

            subMenues = subEntries;
            Name = name;

            subMenues.ForEach(x =>
            {
                x.Selected += Submenu_Selected;
            });

            Notify(() => SubMenuViews);
        }

        public event Action<SettingsSubMenuEntryViewModel> SubmenuSelected;

        public string Name { get; private set; }

        public IEnumerable<SettingsSubMenuEntryView> SubMenuViews
        {
            get
            {
                return subMenues.Select(x => x.View);
            }
        }

        /// <summary>
        /// Always "normal", whether or not the entry is selected.
        /// </summary>
        public string FontWeight
        {
            get
            {
                return "normal";
            }
        }

        /// <summary>
        /// Returns the hex color while the pointer is over the entry and Black otherwise; the Hover
        /// handler announces each change.
        /// </summary>
        public string Foreground
        {
            get
            {
                return isHovered ? "#FFf16126" : "Black";
            }
        }


        public Visibility SubMenusVisibility
        {
            get
            {
                return selected ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Announces FontWeight along with visibility, although its value does not depend on
        /// selection.
        /// </summary>
        public void SelectMenu(bool isSelected)
        {
            selected = isSelected;

            Notify(() => SubMenusVisibility);
            Notify(() => FontWeight);


        }

        public void OnSubmenuSelected(SettingsSubMenuEntryViewModel submenu)
        {
            // Passes the chosen sub-entry to every sub-entry, including those not chosen, so each
            // can update its own state.
            subMenues.ForEach(x => { x.OnSelectionChanged(submenu); });
        }

        private void Submenu_Selected(SettingsSubMenuEntryViewModel detail)
        {
            SubmenuSelected(detail);
        }

        /// <summary>
        /// Each click flips the current selection, so a second click collapses the sub-entries
        /// again.
        /// </summary>
        private void View_Clicked()
        {
            SelectMenu(!selected);
        }
    }
}
