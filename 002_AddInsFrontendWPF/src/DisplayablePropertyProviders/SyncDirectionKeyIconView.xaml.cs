/*
 * Code-behind for a sync-direction key icon. After InitializeComponent creates the named Icon
 * element, its tooltip is set from a fixed localized text.
 */
using System.Windows.Controls;
using Languages;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    /// <summary>
    /// Interaction logic for SyncDirectionKeyIconView.xaml
    /// </summary>
    public partial class SyncDirectionKeyIconView : UserControl
    {
        public SyncDirectionKeyIconView()
        {
            this.SetCommonProperties();
            this.InitializeComponent();
            this.Icon.ToolTip = Languages.Language.GetLang("LANG_PROPERTYPANEL_SYNCDIRECTION_KEY_TOOLTIP");
        }
    }
}
