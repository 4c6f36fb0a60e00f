using System.Windows.Threading;
using Frontend.WPF.View;
using Infrastructure;

namespace Galtenix.Client.MainViews.Configuration
{
    /// <summary>
    /// The help/about module's view: the product, its version (as the legacy About box gives it)
    /// and the third parties.
    /// </summary>
    internal partial class HelpAboutView : IView
    {
        public HelpAboutView()
        {
            InitializeComponent();
            versionText.Text = Languages.Language.GetLang("LANG_VERSION") + ": " + GaltenixInfo.GetInformationalVersion();
        }

        object IView.DataContext { set { DataContext = value; } }

        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
