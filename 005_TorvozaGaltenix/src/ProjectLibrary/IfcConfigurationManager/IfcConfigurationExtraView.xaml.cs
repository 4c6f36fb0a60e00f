using System.Windows;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    /// <summary>
    /// The extra properties dialog of one IFC configuration item (ConfigurationItemViewModel.OpenExtraProperties
    /// shows it with the item as its data context): the item's property set name, property name and the
    /// IFC path they make (or a custom path), saved with SaveCommand; Close (cancel) runs CloseCommand.
    /// </summary>
    public partial class IfcConfigurationExtraView : Window
    {
        public IfcConfigurationExtraView()
        {
            InitializeComponent();
            Title = Languages.Language.GetLang("LANG_IFC_ATTRIBUTE");
            propertyNameLabel.Text = Languages.Language.GetLang("LANG_IFC_PROPERTY");
            pathLabel.Text = Languages.Language.GetLang("LANG_CUSTOM_QUERY");
            saveButton.Content = Languages.Language.GetLang("LANG_SAVE");
            closeButton.Content = Languages.Language.GetLang("LANG_CLOSE");
        }
    }
}
