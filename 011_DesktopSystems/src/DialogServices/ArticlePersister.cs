/*
 * Saves an article so that its system classification value is written only after the article
 * itself is stored. The value is detached from the article and a plain save runs first. The
 * attribute is then reloaded, the value is put back, and the article is saved a second time.
 */
using Desktop.Common.DialogServices;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Systems.DialogServices
{
    class ArticlePersister : IArticlePersister
    {
        private readonly IItemPropertyMapper<Article> articleMapper;
        private readonly DbItemPersisterBase<Article> dbArticlePersister;
        private readonly DbItemBuilder<Article> articleMapperBuilder;

        public ArticlePersister(IItemPropertyMapper<Article> articleMapper, DbItemPersisterBase<Article> dbArticlePersister, DbItemBuilder<Article> articleMapperBuilder)
        {
            this.articleMapper = articleMapper;
            this.dbArticlePersister = dbArticlePersister;
            this.articleMapperBuilder = articleMapperBuilder;
        }
        public bool Save(Article article, ClassificationType systemClassification)
        {
            article.ThrowIfNull(nameof(article));
            // A missing level is rejected before anything is saved, along with a null article.
            article.Level.ThrowIfNull(nameof(article.Level));
            ClassificationEntry systemCl = null;
            AttributeDefinition systemClAttribute = null;
            if (systemClassification != null)
            {
                // Looks up the extra attribute that links an article to an entry of the given
                // classification type.
                systemClAttribute = articleMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(systemClassification);
                systemCl = article.GetValue(systemClAttribute) as ClassificationEntry;
                // Clearing the attribute makes the first save store the article without the
                // classification value.
                article.SetValue(systemClAttribute, null);
            }

            // If the first save fails, the method returns false before the value is restored, so
            // the article object stays with the attribute cleared.
            if (!dbArticlePersister.Save(article)) return false;

            if (systemCl != null)
            {
                // Refreshes only this attribute on the saved article; the held entry is then set
                // back and saved in a second call.
                articleMapperBuilder.WithAttributes(systemClAttribute).Reload(article);
                article.SetValue(systemClAttribute, systemCl);
                return dbArticlePersister.Save(article);
            }

            // With no classification type, or no value on the article, the single save decides the
            // result.
            return true;
        }
    }
}
