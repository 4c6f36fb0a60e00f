using System.Windows;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// The add-ins' dialog for a new item (NewArticleViewModel): its item level, responsibility and
    /// number-giving classifications; OK creates it.
    /// </summary>
    public partial class NewArticleView : Window
    {
        public NewArticleView()
        {
            InitializeComponent();
        }

        private void LevelSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var viewModel = DataContext as NewArticleViewModel;
            if (viewModel != null)
                viewModel.SelectedLevel = e.NewValue as NewArticleViewModel.ArticleLevelVM;
        }
    }
}
