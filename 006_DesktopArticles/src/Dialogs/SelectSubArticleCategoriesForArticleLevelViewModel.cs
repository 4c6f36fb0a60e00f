/*
 * Builds a dialog model that lists every sub-article category, each wrapped with a flag set when
 * the given article level already holds a category with the same Id. OK and Cancel set
 * DialogResult to true or false, then close; Closed only closes.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Domain;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Desktop.Articles.ViewModels;

namespace Desktop.Articles.Dialogs
{
   public class SelectSubArticleCategoriesForArticleLevelViewModel : ViewModelBase
   {
      public SelectSubArticleCategoriesForArticleLevelViewModel(ArticleLevel articleLevel, IEnumerable<SubArticleCategory> allCategories)
      {
         // A null category list on the level counts as empty, so every row starts unflagged.
         var currentCategories = articleLevel.SubArticleCategories ?? new List<SubArticleCategory>();

         SubArticleCategories = new ObservableCollection<SubArticleCategoryViewModel>();

         allCategories.ForEach(x =>
         {
            // Matching is by Id, not by reference: if the level holds category 5, the row for
            // category 5 in allCategories is flagged.
            var existingCategory = currentCategories.FirstOrDefault(m => m.Id == x.Id);
            SubArticleCategories.Add(new SubArticleCategoryViewModel(x, existingCategory != null));
         });

         CancelCommand = new DelegateCommand(Cancel);
         OkCommand = new DelegateCommand(Ok);
      }

      public DelegateCommand CancelCommand
      { get; private set; }

      public DelegateCommand OkCommand
      { get; private set; }

      public ObservableCollection<SubArticleCategoryViewModel> SubArticleCategories
      { get; private set; }

      /// <summary>
      /// Closing this way leaves DialogResult as it was.
      /// </summary>
      public void Closed(object sender, System.EventArgs e)
      { Close(); }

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
}
