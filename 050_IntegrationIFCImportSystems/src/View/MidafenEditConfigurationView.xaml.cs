using System.Windows.Controls;

namespace Integration.IFCImport.Systems.View
{
    /// <summary>
    /// The view of MidafenEditConfigurationViewModel (the VO project window's "edit import configurations" entry
    /// hosts it in a WpfChildWindow with the view model as DataContext).
    /// </summary>
    public partial class MidafenEditConfigurationView : UserControl
    {
        public MidafenEditConfigurationView()
        {
            InitializeComponent();
            saveButton.Content = Languages.Language.GetLang("LANG_SAVE");
        }
    }
}
