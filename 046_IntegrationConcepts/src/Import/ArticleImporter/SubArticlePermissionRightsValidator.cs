/*
 * Decides read-only status for a sub-article from the item's own IPermissionCheck alone, so the
 * per-attribute check ignores the definition. The cast throws InvalidCastException when the item
 * does not implement that interface.
 */
using Domain;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import.ArticleImporter
{
    public sealed class SubArticlePermissionRightsValidator : IPermissionRightsValidator<SubArticle>
    {
        public bool IsAllAttributesReadOnly(SubArticle item, IUserPermission forUser)
        {
            return ((IPermissionCheck)item).IsReadOnly(forUser);
        }

        public bool IsAttributeReadOnly(AttributeDefinition definition, SubArticle item, IUserPermission forUser)
        {
            return ((IPermissionCheck)item).IsReadOnly(forUser);
        }

    }
}
