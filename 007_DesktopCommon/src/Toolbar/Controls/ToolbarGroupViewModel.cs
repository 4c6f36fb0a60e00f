using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Frontend.WPF.Visibility;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A group of toolbar buttons with a header; hidden when no button can be visible.
    /// ButtonScaleLimit is the number of buttons the ribbon shows large before it scales them down.
    /// </summary>
    public class ToolbarGroupViewModel : Frontend.WPF.PropertyChanged.PropertyChangedImpl, IToolbarGroupViewModel
    {
        public ToolbarGroupViewModel(IEnumerable<ToolbarButtonViewModel> buttons, int buttonScaleLimit = 0, IVisibilityRules visibilityRules = null)
        {
            Buttons = new ObservableCollection<ToolbarButtonViewModel>(buttons ?? Enumerable.Empty<ToolbarButtonViewModel>());
            ButtonScaleLimit = buttonScaleLimit;
            VisibilityRules = visibilityRules ?? new VisibilityRules.VisibilityRules();
            VisibilityRules.Add(new HideIfAllButtonStaticPermissionChecksFail(this));
        }

        public string IconName { get; set; }
        public string Header { get; set; }
        public int ButtonScaleLimit { get; }
        public Brush Background { get; set; }

        /// <summary>
        /// The group's image, shown when the ribbon collapses the group.
        /// </summary>
        public ImageSource LargeImageSource { get; set; }
        public IVisibilityRules VisibilityRules { get; }
        public ObservableCollection<ToolbarButtonViewModel> Buttons { get; }

        public virtual bool CanBeVisible => Buttons.Any(button => button.CanBeVisible);

        public bool IsVisible => CanBeVisible && VisibilityRules.Visibility == ObjectVisibility.Visible;
    }
}
