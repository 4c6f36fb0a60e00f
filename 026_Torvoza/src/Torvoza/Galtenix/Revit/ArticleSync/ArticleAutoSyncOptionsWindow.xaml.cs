/*
 * A small options window for automatic linking. It exposes a localized title for binding, and its
 * button closes the window with a positive dialog result.
 */
using System.Windows;
using Languages;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    using Language = Languages.Language;
    public partial class ArticleAutoSyncOptionsWindow : Window
    {
        public ArticleAutoSyncOptionsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Window title
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return global::Languages.Language.GetLang("LANG_AUTO_LINK");
            }
        }

        /// <summary>
        /// Setting DialogResult to true makes ShowDialog return true to the caller before the
        /// window closes.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
