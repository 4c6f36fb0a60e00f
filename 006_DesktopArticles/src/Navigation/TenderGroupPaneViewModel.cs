/*
 * Navigation pane for tender groups whose tree is rooted at ProjectEntity. It runs LoadedCommand
 * whenever its view raises Loaded and detaches that handler on unload.
 */
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Navigation;
using Domain;
using Frontend.Infrastructure.Notification;
using Language = Languages.Language;

namespace Desktop.Articles.Navigation
{
    public class TenderGroupPaneViewModel : DbParametricLazyNavigationPane<TenderGroup>
    {
        public TenderGroupPaneViewModel(
            Mediator scope
            )
            : base(scope, new TenderGroupNavigationPaneView())
        {
            // Sets the type of the tree's root nodes.
            RootNodeType = typeof(ProjectEntity);
            ((UserControl)View).Loaded += OnLoaded;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_TENDER_GROUP"); }
        }

        protected override void OnUnload()
        {
            base.OnUnload();
            ((UserControl)View).Loaded -= OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once for one control, so the command may run
            // repeatedly.
            LoadedCommand.Execute(null);
        }
    }
}
