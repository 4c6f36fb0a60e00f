/*
 * Decides whether an occurrence property is read-only for a user. IsPropertyReadOnly walks a chain
 * of checks on the kind of attribute definition, and the first check that matches decides the
 * answer, so the order of the blocks matters.
 */
using System;
using System.Linq;
using Domain.DynGui;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services
{
    public class OccurrencePermissionService : IOccurrencePermissionService
    {
        private readonly IDbItemMapper<Occurrence> mapper;

        public OccurrencePermissionService(IDbItemMapper<Occurrence> mapper)
        {
            this.mapper = mapper;
        }

        public bool IsPropertyReadOnly(Occurrence occurrence, IAttributeDefinition attributeDefinition,
                                       IUserPermission forUser)
        {
            // Without a definition, nothing can be edited.
            if (attributeDefinition == null)
            {
                return true;
            }

            if (attributeDefinition.IsDynGui())
            {
                bool flagSpecificationRestriction = false;

                // A flag-restricted user may edit a DynGui field only when its FlagNo is in their
                // ArticleSpecificationFlags. Users without that restriction skip this check.
                if(forUser.IsArticleSpecificationFlagRestricted)
                {
                    string flagNo = (attributeDefinition.GetDynGuiFieldDefinition() as FieldCache)?.FlagNo;
                    flagSpecificationRestriction = !forUser.ArticleSpecificationFlags.Contains(flagNo);
                }
                
                return flagSpecificationRestriction || attributeDefinition.IsReadOnly || occurrence.IsRelatedDataReadOnly;
            }

            if (attributeDefinition is DbRelationAttributeDefinition<Product>)
            {
                // Whether the product relation can be edited depends only on whether the
                // occurrence can take a product, not on the user or the definition's flags.
                return !occurrence.CanAssignProduct();
            }

            // Once a real existing quantity has been recorded, ExistingQuantity is locked.
            if (attributeDefinition.Equals(mapper.GetProperty(x => x.ExistingQuantity))
                && occurrence.RealExistingQuantity > 0)
            {
                return true;
            }

            if (attributeDefinition is DbRelationAttributeDefinition<ClassificationEntry>
                || attributeDefinition is DbRelationOptionsAttributeDefinition<Occurrence, PrimarySystem>
                || (attributeDefinition.Equals(mapper.GetProperty(x => x.Name))
                    || attributeDefinition.Equals(mapper.GetProperty(x => x.RunNo))))
            {
                // These attributes ignore the user's rights on the occurrence and depend only on
                // the definition flag and the related-data flag.
                return attributeDefinition.IsReadOnly || occurrence.IsRelatedDataReadOnly;
            }

            // For ids shaped like occurrence_x_article_id, the field is editable only while it
            // already holds a value. A null value makes it read-only.
            if(attributeDefinition.StringId.StartsWith("occurrence_", StringComparison.OrdinalIgnoreCase)
                && attributeDefinition.StringId.EndsWith("_article_id", StringComparison.OrdinalIgnoreCase))
            {
                return occurrence.GetValue(attributeDefinition) == null;
            }

            // For every other attribute, the user's rights on the occurrence are combined with the
            // definition's own flag.
            return occurrence.IsReadOnly(forUser) || attributeDefinition.IsReadOnly;
        }
    }
}
