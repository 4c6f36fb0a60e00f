/*
 * Lets a single article or a list of articles be dropped onto a classification entry, and never
 * acts as a drag source itself. On a drop it hands the articles to
 * SetItemClassificationEntryForItems, which writes the entry to each article. CanDrop and Drop
 * apply the same source and target checks, so any drop that CanDrop allows reaches the setter.
 */
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Classification.Views;
using Frontend.Infrastructure.Notification;
using System.Collections.Generic;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure;
using Frontend.WPF.DragAndDrop;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Classification
{
    public class ItemClassificationDragAndDropManager : IItemClassificationDragAndDropManager
    {

        private readonly Mediator scope;
        private readonly ISqlExecuter sqlExecuter;

        public ItemClassificationDragAndDropManager(Mediator scope, ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
            this.scope = scope;
        }

        public bool CanDrag(object dragSource)
        {
            // Nothing managed here can start a drag; only drops are accepted.
            return false;
        }

        public bool CanDrop(object dragSource, object dropTarget)
        {
            // The source must be either a list of articles or one article; anything else, null
            // included, is refused.
            var dragItemCollection = dragSource as IList<Article>;
            var dragItem = dragSource as Article;
            if (dragItemCollection == null && dragItem == null)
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
            var dragItemCollection = dragSource as IList<Article>;
            var dragItem = dragSource as Article;
            if (dragItemCollection == null && dragItem == null)
            {
                return;
            }

            var newClassLevel = dropTarget as ClassificationEntry;
            if (newClassLevel == null)
            {
                return;
            }

            // A single article is wrapped in a one-element list so the setter always gets a
            // collection; a list source is passed on unchanged.
            var dragSourceAsCollection = dragItemCollection ?? new List<Article> { dragItem };

            // A new setter is built for each drop, and its success result is not used here.
            new SetItemClassificationEntryForItems(scope, sqlExecuter).SetClassificationEntry(dragSourceAsCollection, newClassLevel);
        }
    }
}
