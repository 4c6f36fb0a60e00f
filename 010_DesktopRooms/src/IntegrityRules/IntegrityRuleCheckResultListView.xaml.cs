/*
 * Code-behind for the integrity rule results dialog; once InitializeComponent has created
 * closeButton, its caption is set to the localized "close" text.
 */
using Frontend.WPF.Dialogs;

namespace Desktop.Rooms.IntegrityRules
{
    /// <summary>
    /// Interaction logic for IntegrityRuleCheckResultListView.xaml
    /// </summary>
    public partial class IntegrityRuleCheckResultListView : DialogWindow
    {
        public IntegrityRuleCheckResultListView()
        {
            InitializeComponent();
            closeButton.Content = Languages.Language.GetLang("LANG_CLOSE");
        }
    }
}
