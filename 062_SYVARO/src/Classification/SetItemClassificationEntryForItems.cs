/*
 * Assigns one classification entry to a batch of articles. It resolves the attribute definition
 * for the entry's classification type once, then runs each article through the mediator's Article
 * edit command with a delegate that sets the value and saves the article. Afterwards it publishes
 * a RefreshArticlesEvent and returns whether every save succeeded.
 */
using Desktop.Common.Events;
using Desktop.Common.Notification;
using Domain;
using Infrastructure.ORM.Property.Mapper;
using System.Collections.Generic;
using System.Linq;
using Messenger = Frontend.Infrastructure.Notification.Messenger;

namespace SYVARO.Classification
{
    public class SetItemClassificationEntryForItems
    {
        public bool SetClassificationEntry(IList<Article> items, ClassificationEntry newClassificationEntry)
        {
            // Null or empty input returns false before any mapping, saving or refresh event
            // happens.
            if (items == null 
                || !items.Any())
            {
                return false;
            }
            if (newClassificationEntry == null 
                || newClassificationEntry.ClassificationType == null)
            {
                return false;
            }

            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>();
            // The definition depends only on the entry's classification type, so it is looked up
            // once and shared by every item.
            var classLevelDef = mapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(newClassificationEntry.ClassificationType.Id);

            bool saveSuccess = true;
            foreach (Article item in items)
            {
                // The &= keeps the loop going after a failure, so the result is true only if every
                // call succeeded; for example, results true, false, true give false.
                saveSuccess &= Mediator.Instance
                                       .For<Article>()
                                       .Edit
                                       .Execute(new[] { item },
                                                x => SetClassificationEntryForItem(item, newClassificationEntry, classLevelDef));
            }

            // Published after the loop even when some saves failed.
            Messenger.GlobalMessenger.Publish(new RefreshArticlesEvent());
            return saveSuccess;
        }
        
        /// <summary>
        /// Sets the entry on the article through the shared definition, saves it at once with a new
        /// persister, and hands the save result back to the edit delegate.
        /// </summary>
        private bool SetClassificationEntryForItem(Article item, ClassificationEntry newClassificationEntry, 
            Infrastructure.ORM.Attribute.AttributeDefinition classLevelDef)
        {
            item.SetValue(classLevelDef, newClassificationEntry);
            var persister = new DbItemPersister<Article>();
            return persister.Save(item);
        }
    }
}
