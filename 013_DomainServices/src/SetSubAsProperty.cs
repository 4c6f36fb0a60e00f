using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services
{
    /// <summary>
    /// Holds pending sub-article value changes between SetValue and Save, so one instance should
    /// serve a single article at a time.
    /// </summary>
    public class SetSubAsProperty
    {
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly Dictionary<Infrastructure.ORM.Attribute.AttributeDefinition, SubsValue> subsAttributesUpdated = new Dictionary<Infrastructure.ORM.Attribute.AttributeDefinition, SubsValue>();

        public SetSubAsProperty(IDbItemPersisterFactory persisterFactory)
        {
            this.persisterFactory = persisterFactory;
        }

        // Sets the value in the article.
        // If the subarticle value changes, the article must be saved first and then inserted again, because of database foreign keys.
        public void SetValue(Infrastructure.ORM.Attribute.AttributeDefinition definition, Article article, SubArticleCategory type, object value)
        {
            var oldValue = article.GetValue(definition);
            // Setting the same value again is a no-op and queues nothing.
            if (Equals(value, oldValue))
            {
                return;
            }
            var valueAndType = new SubsValue(type.Id, value);
            // Only a change from one non-null value to another is queued for the clear, save and
            // set cycle in Save; setting or clearing a value is applied directly.
            if (oldValue != null && value != null)
            {
                // The latest queued value for a definition is kept, so Save restores the most
                // recent change of the round.
                subsAttributesUpdated[definition] = valueAndType;
            }
            SetSubValue(article, definition, valueAndType);
        }

        // This is the method that saves even if you do not call item.Save().
        public void Save(Article article)
        {
            if (subsAttributesUpdated.Any())
            {
                foreach (var attributeDefinition in subsAttributesUpdated.Keys)
                {
                    // Values are cleared and the article is saved first, so the old sub-article
                    // rows go before the new ones are inserted.
                    article.SetValue(attributeDefinition, null);
                }
                persisterFactory.Get<Article>().Save(article);
                foreach (var attributeDefinitionAndValue in subsAttributesUpdated)
                {
                    SetSubValue(article, attributeDefinitionAndValue.Key, attributeDefinitionAndValue.Value);
                }
            }
            // The queue is cleared even when nothing was queued, so each Save starts a fresh
            // round.
            subsAttributesUpdated.Clear();
        }

        public bool HasUpdatedProperties()
        {
            return subsAttributesUpdated.Any();
        }

        private sealed class SubsValue
        {
            public SubsValue(int categoryTypeId, object value)
            {
                CategoryTypeId = categoryTypeId;
                Value = value;
            }

            public int CategoryTypeId { get; }
            public object Value { get; }
        }

        private void SetSubValue(Article article, Infrastructure.ORM.Attribute.AttributeDefinition definition, SubsValue valueAndType)
        {
            article.SetValue(definition, valueAndType.Value);
            // A null value clears the attribute without touching the sub-article.
            if (valueAndType.Value != null)
            {
                var subArticle = article.GetContainedItem<SubArticle>(valueAndType.CategoryTypeId);
                // A sub-article set this way always gets quantity 1 with calculated quantity
                // switched on.
                subArticle.Quantity = 1;
                subArticle.CalculateQuantity = true;
            }
        }
    }
}
