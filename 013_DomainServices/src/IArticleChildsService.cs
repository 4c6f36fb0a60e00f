using Infrastructure.Data;
using Infrastructure.ORM.Attribute;

namespace Domain.Services
{
    public interface IArticleChildsService
    {
        /// <summary>
        /// Returns the definition for the article-attribute which maintains the information, which children-articles do exist.
        /// In other words: one ARTICLE-ATTRIBUTE with this attribute id contains the information for the existance of one
        /// children article. The parents information will not be stored separately 
        /// </summary>
        DbAttributeDefinition GetChildParentAttributeDefinition();

        /// <summary>
        /// Tells whether two articles are related as parent or descendant in the article child
        /// hierarchy.
        /// </summary>
        bool IsParentOrDescendant(Article a, Article b);
    }
}
