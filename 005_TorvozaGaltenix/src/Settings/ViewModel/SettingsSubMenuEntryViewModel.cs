/*
 * Represents one entry in a settings submenu. Clicking an entry that is not selected raises
 * Selected. OnSelectionChanged records which entry is now selected, and the entry counts as
 * selected only when that recorded entry is itself. Selection and hover together decide the
 * highlight color. Detail calls the generator on every read, so each access yields a freshly
 * produced detail.
 */
using System;
using Torvoza.Galtenix.Settings.View;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsSubMenuEntryViewModel : ViewModelBase<SettingsSubMenuEntryView>
    {
        private readonly Func<IDetail> detailGenerator;

        private bool isHovered;

        private SettingsSubMenuEntryViewModel selectedSubmenu;        

        public SettingsSubMenuEntryViewModel(SettingsSubMenuEntryView view, string name, Func<IDetail> detail)
            : base(view)
        {
            View.Clicked += View_Clicked;
            View.Hover += (hover) =>
            {
                isHovered = hover;

                // Hover changes only the foreground color.
                Notify(() => Foreground);
            };

            detailGenerator = detail;

            Name = name;
        }

        public event Action<SettingsSubMenuEntryViewModel> Selected;       

        public IDetail Detail
        {
            get
            {
                return detailGenerator();
            }
        }

        public string Name { get; private set; }

        public string Foreground
        {
            get
            {
                if (!IsSelected && !isHovered)
                {
                    return "Black";
                }
                // Highlight color used when the entry is selected or hovered.
                return "#FFf16126";
            }
        }

        public string FontWeight
        {
            get
            {
                // The weight is constant, although OnSelectionChanged still notifies it.
                return "normal";
            }
        }

        private bool IsSelected
        {
            get
            {
                return selectedSubmenu == this;
            }
        }

        public void OnSelectionChanged(SettingsSubMenuEntryViewModel detail)
        {
            selectedSubmenu = detail;

            Notify(() => FontWeight);
            Notify(() => Foreground);
        }

        private void View_Clicked()
        {
            // Clicking the entry that is already selected does nothing.
            if (!IsSelected)
            {
                Selected(this);
            }
        }
    }
}
