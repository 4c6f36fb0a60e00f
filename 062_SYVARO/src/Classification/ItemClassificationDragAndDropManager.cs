/*
 * Lets articles be dropped onto a classification entry but never dragged from here. CanDrop
 * accepts one article or a list of articles over a ClassificationEntry, and Drop checks the same
 * types again before handing the articles to SetItemClassificationEntryForItems.
 */
using System.Collections.Generic;
using Domain;
using Frontend.WPF.DragAndDrop;


namespace SYVARO.Classification
{
    public class ItemClassificationDragAndDropManager : IItemClassificationDragAndDropManager
    {
        public bool CanDrag(object dragSource)
        {
            return false;
        }

        public bool CanDrop(object dragSource, object dropTarget)
        {
            if (!(dragSource is IList<Article>) 
                && !(dragSource is Article))
            {
                return false;
            }

            if (!(dropTarget is ClassificationEntry))
            {
                return false;
            }

            return true;
        }

        public void Drop(object dragSource, object dropTarget)
        {
            var sourceList = dragSource as IList<Article>;
            var sourceArticle = dragSource as Article;

            // A source of any other type, or a target that is not a ClassificationEntry, makes
            // Drop do nothing.
            if (sourceList == null 
                && sourceArticle == null)
            {
                return;
            }

            var newClassificationEntry = dropTarget as ClassificationEntry;
            if (newClassificationEntry == null)
            {
                return;
            }

            // A list source is used as it is, and a single article becomes a one-element list,
            // because the classifier takes only lists.
            var articles = sourceList ?? new List<Article>{ sourceArticle };
            var classifier = new SetItemClassificationEntryForItems();
            classifier.SetClassificationEntry(articles, newClassificationEntry);
        }
    }
}
