using System.Windows;
using Frontend.WPF.View;

namespace Integration.IFCImport.Systems.View
{
    /// <summary>
    /// The dialog in which the systems import's configuration is chosen
    /// (SelectImportConfigurationViewModel).
    /// </summary>
    public partial class SelectImportConfigurationView : Window, IView
    {
        public SelectImportConfigurationView()
        {
            InitializeComponent();
            Title = Languages.Language.GetLang("LANG_CONFIGURATION");
            okButton.Content = Languages.Language.GetLang("LANG_OK");
            cancelButton.Content = Languages.Language.GetLang("LANG_CANCEL");
        }
    }
}
