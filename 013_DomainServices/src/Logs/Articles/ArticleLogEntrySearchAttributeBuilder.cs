/*
 * Builds the list of searchable column descriptors for article log entries. The base class's
 * property mapper supplies attribute definitions for the entry's own fields, for its user, change
 * list and article, and for one property found by id. The builder returned by
 * CreateAttributeDescriptor converts each definition into a descriptor. The descriptors are
 * returned in the same order as the definitions are listed.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.SearchColumns;

namespace Domain.Services.Logs.Articles
{
    public class ArticleLogEntrySearchAttributeBuilder : SearchAttributeBuilderBase<ArticleLogEntry>
    {
        public ArticleLogEntrySearchAttributeBuilder(IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(itemPropertyMapperFactory)
        {
        }

        public override IEnumerable<IAttributeDescriptor> GetSearchColumnDescriptors()
        {
            var mapper = PropertyMapper;
            // One builder instance converts every definition in the loop below.
            var pmb    = CreateAttributeDescriptor();
            var tracingAttributes    = new List<IAttributeDescriptor>();
            // Nested paths such as e => e.Article.Number select properties of related entities,
            // not of the log entry itself. The source-text property has no lambda path; it is
            // found recursively through ArticleLogEntryPropertyMapper.SourceTextPropertyId.
            var attributeDefinitions = new List<AttributeDefinition>
                                       {
                                           mapper.GetProperty(e => e.Time),
                                           mapper.GetProperty(e => e.Action),
                                           mapper.GetProperty(e => e.OldValue),
                                           mapper.GetProperty(e => e.NewValue),
                                           mapper.GetProperty(e => e.User.Username),
                                           mapper.GetProperty(e => e.Note),
                                           mapper.GetProperty(e => e.ChangeList.Name),
                                           mapper.GetProperty(e => e.Article.Number),
                                           mapper.GetProperty(e => e.Article.Name),
                                           mapper.GetProperty(e => e.Article.BimId),
                                           mapper.GetProperty(e => e.Article.ClassificationNumber),
                                           mapper.GetPropertyRecursiveById(ArticleLogEntryPropertyMapper.SourceTextPropertyId),
                                       };

            // The descriptors are added in list order, so moving a definition in the list moves
            // its column in the result.
            foreach (var attributeDefinition in attributeDefinitions)
            {
                var tracingAttribute = 
                    pmb.GetAttributeDescriptorForAttributeDefinition(attributeDefinition);

                if (attributeDefinition != null)
                {
                    tracingAttributes.Add(tracingAttribute);
                }
            }

            return tracingAttributes;
        }
    }
}
