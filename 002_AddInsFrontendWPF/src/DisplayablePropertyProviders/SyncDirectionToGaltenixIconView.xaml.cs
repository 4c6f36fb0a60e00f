/*
 * Code-behind for a sync-direction icon. After InitializeComponent creates the named Icon element,
 * its tooltip is built by passing the external attribute label to GetLang with the caller's
 * language constant.
 */
using System.Windows.Controls;
using Languages;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    /// <summary>
    /// Interaction logic for SyncDirectionToGaltenixIconView.xaml
    /// </summary>
    public partial class SyncDirectionToGaltenixIconView : UserControl
    {
        public SyncDirectionToGaltenixIconView(string externalAttributeLabel, string languageConstant)
        {
            this.SetCommonProperties();
            this.InitializeComponent();
            this.Icon.ToolTip = Languages.Language.GetLang(languageConstant, externalAttributeLabel);
        }
    }
}
