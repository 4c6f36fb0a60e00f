/*
 * Backs a dialog where the user ticks which sub-article categories belong to an article level. The
 * outer view model wraps each available category in a SubArticleCategoryViewModel. A row is
 * pre-ticked when the level already holds a category with the same Id. Its commands close the
 * dialog with DialogResult true or false. The selection is not written back to the level here;
 * each row reports Included and whether it Changed.
 */
using System.Collections.ObjectModel;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using System.Collections.Generic;
using Infrastructure.Extensions;
using System.Linq;

namespace Torvoza.Galtenix.SYVARO.ViewModels
{
    public class SelectSubArticleCategoriesForArticleLevelViewModel : ViewModelBase
    {
        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand OkCommand { get; private set; }

        public ObservableCollection<SubArticleCategoryViewModel> SubArticleCategories { get; private set; }

        public SelectSubArticleCategoriesForArticleLevelViewModel(ArticleLevel articleLevel,
            IEnumerable<SubArticleCategory> allCategories)
        {
            // A level with no category list is treated as having none, so every row starts
            // unticked.
            IList<SubArticleCategory> currentCategories = articleLevel.SubArticleCategories ??
                                                          new List<SubArticleCategory>();

            SubArticleCategories = new ObservableCollection<SubArticleCategoryViewModel>();
            allCategories.ForEach(x =>
            {
                // Categories are matched by Id, not by reference.
                var isIncluded = currentCategories.FirstOrDefault(m => m.Id == x.Id);
                SubArticleCategories.Add(new SubArticleCategoryViewModel(x, isIncluded != null));
            });
            

            CancelCommand = new DelegateCommand(Cancel);
            OkCommand = new DelegateCommand(Ok);
        }

        /// <summary>
        /// Closing the window another way still calls Close but leaves DialogResult unset.
        /// </summary>
        public void Closed(object sender, System.EventArgs e)
        {
            Close();
        }

        private void Cancel(object param)
        {
            DialogResult = false;
            Close();
        }

        private void Ok(object param)
        {
            DialogResult = true;
            Close();
        }
    }

    public class SubArticleCategoryViewModel : ViewModelBase
    {
        private readonly bool initialIncluded;
        public SubArticleCategory Category { get; private set; }
        public bool Included { get; set; }

        /// <summary>
        /// True only when the tick differs from its starting state, so ticking and unticking again
        /// counts as unchanged.
        /// </summary>
        public bool Changed => !(initialIncluded.Equals(Included));

        public SubArticleCategoryViewModel(SubArticleCategory category, bool included)
        {
            Category = category;
            initialIncluded = included;
            Included = initialIncluded;
        }
    }
}
