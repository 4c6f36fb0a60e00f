/*
 * Assigns one classification entry to a set of articles, saves each article, and then broadcasts a
 * RefreshArticlesEvent. The property to set is looked up from the entry's classification type.
 * Each article goes through the mediator's edit action on its own, and the results are combined
 * into one flag.
 */
using Desktop.Common.Events;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Classification
{
    public class SetItemClassificationEntryForItems
    {
        private readonly Mediator scope;
        private readonly ISqlExecuter sqlExecuter;
        public SetItemClassificationEntryForItems(Mediator scope, ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
            this.scope = scope;
        }

        public bool SetClassificationEntry(IList<Article> items, ClassificationEntry newClassificationEntry)
        {
            // A null or empty item list, or an entry without a type, returns false before any edit
            // is made or any refresh event is sent.
            if (items == null || !items.Any())
            {
                return false;
            }
            if (newClassificationEntry == null || newClassificationEntry.ClassificationType == null)
            {
                return false;
            }

            var mapper = LegacyItemPropertyMapperFactory.Create<Article>();
            // Finds the article attribute bound to this classification type id; it is looked up
            // once and shared by all items.
            var classLevelDef = ((IItemPropertyMapper)mapper).GetExtraRelatedPropertyDefinition<ClassificationEntry>(newClassificationEntry.ClassificationType.Id);

            var success = true;
            foreach (var item in items)
            {
                // The &= keeps the loop going after a failure, so every article is attempted, and
                // the result is false if any edit failed.
                success &= scope.For<Article>().Edit.Execute(new[] { item },
                    x => SetClassificationEntryForItem(item, newClassificationEntry, classLevelDef));
            }

            // Published once after the loop, even when some edits failed.
            Messenger.GlobalMessenger.Publish(new RefreshArticlesEvent());

            return success;
        }

        private bool SetClassificationEntryForItem(Article item, ClassificationEntry newClassificationEntry, AttributeDefinition classLevelDef)
        {
            // The value is set in memory first, and then a new persister saves the article; the
            // result of the save becomes the edit's result.
            item.SetValue(classLevelDef, newClassificationEntry);
            return new DbItemPersisterBase<Article>(DbItemMapperManager.GetInstance<Article>(), sqlExecuter).Save(item);
        }
    }
}
