/*
 * Gives the view's combo box a placeholder text. When the view loads with nothing selected, or the
 * box loses focus with blank text, it shows a localized default text in gray italics. When the box
 * gains focus while showing exactly that text, it clears the text and restores black, upright
 * text. The placeholder string is looked up in the constructor before the focus and load handlers
 * are wired.
 */
namespace Desktop.Common.Filter.Views
{
    using System.Windows;
    using System.Windows.Media;
    using Frontend.WPF.View;

    /// <summary>
    /// Interaction logic for FilterLevelAttributeView.xaml
    /// </summary>
    public partial class FilterLevelAttributeView : IView
    {
        /// <summary>
        /// Static, so it is shared by all instances, and each new view overwrites it with the same
        /// lookup.
        /// </summary>
        private static string defaultComboboxText = string.Empty;

        public FilterLevelAttributeView()
        {
            defaultComboboxText = Torvoza.Galtenix.Language.Language.GetLang("LANG_FILTER_DEFAULT_COMBOBOX_TEXT");
            this.InitializeComponent();
            comboBox.GotFocus += ComboBox_GotFocus;
            comboBox.LostFocus += ComboBox_LostFocus;
            Loaded += FilterLevelAttributeView_Loaded;
        }

        private void FilterLevelAttributeView_Loaded(object sender, RoutedEventArgs e)
        {
            if (comboBox.SelectedItem == null)
            {
                ShowDefaultText();
            }
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(comboBox.Text))
            {
                ShowDefaultText();
            }
        }

        private void ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The check compares text only, so a user entry equal to the placeholder string is
            // cleared as well.
            if (comboBox.Text == defaultComboboxText)
            {
                HideDefaultText();
            }
        }

        private void ShowDefaultText()
        {
            comboBox.Text = defaultComboboxText;
            // Each call creates a new brush rather than reusing one.
            comboBox.Foreground = new SolidColorBrush(Colors.Gray);
            comboBox.FontStyle = FontStyles.Italic;
        }

        private void HideDefaultText()
        {
            comboBox.Text = string.Empty;
            comboBox.Foreground = new SolidColorBrush(Colors.Black);
            comboBox.FontStyle = FontStyles.Normal;
        }
    }
}
