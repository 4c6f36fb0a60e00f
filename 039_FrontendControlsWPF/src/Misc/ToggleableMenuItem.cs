using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Frontend.Controls.WPF.Misc
{
    /// <summary>
    /// Extension of the standard MenuItem UI control. When a UI is checkable this control will
    /// hide the checkmark while keeping its icon.
    /// </summary>
    public class ToggleableMenuItem : MenuItem
    {
        /// <summary>
        /// Must match the part names in the MenuItem template in use; if a name is missing or the
        /// part has another type, that step silently does nothing.
        /// </summary>
        private const string CheckMarkGlyphName = "GlyphPanel";

        private const string IconContentPresenterName = "Icon";

        /// <summary>
        /// Expands presenter visibility.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Template parts only exist after the base template is applied.
            base.OnApplyTemplate();

            HideCheckmarkGlyph();
            ShowIcon();
        }

        private void ShowIcon()
        {
            if (GetTemplateChild(IconContentPresenterName) is ContentPresenter icon)
            {
                icon.Visibility = Visibility.Visible;
            }
        }

        private void HideCheckmarkGlyph()
        {
            if (GetTemplateChild(CheckMarkGlyphName) is Path checkMark)
            {
                checkMark.Visibility = Visibility.Collapsed;
            }
        }
    }
}
