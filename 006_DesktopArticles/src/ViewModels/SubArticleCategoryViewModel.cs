/*
 * Wraps a sub-article category with an editable Included flag and tracks whether the flag differs
 * from its constructor value.
 */
using Domain;
using Frontend.WPF.ViewModel;

namespace Desktop.Articles.ViewModels
{
    public class SubArticleCategoryViewModel : ViewModelBase
    {
        private readonly bool initialIncluded;

        public SubArticleCategoryViewModel(SubArticleCategory category, bool included)
        {
            Category = category;
            initialIncluded = included;
            Included = initialIncluded;
        }

        public SubArticleCategory Category { get; private set; }

        public bool Included { get; set; }

        /// <summary>
        /// For example, built with included true and then set to false, Changed is true; setting it
        /// back to true makes it false again.
        /// </summary>
        public bool Changed
        {
            get { return !(initialIncluded == Included); }
        }
    }
}
