/*
 * Code-behind for a small WPF dialog. Its title comes from the language service, and its button
 * accepts the dialog by setting DialogResult to true before closing.
 */
using System.Windows;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    public partial class ArticleAutoSyncOptionsWindow
    {
        public ArticleAutoSyncOptionsWindow()
        {
            InitializeComponent();
        }

        public string WindowTitle
        {
            get { return Language.Language.GetLang("LANG_AUTO_LINK"); }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
