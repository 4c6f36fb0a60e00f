/*
 * Binds the shared classification-from-code import attribute to Article items without adding
 * behaviour. The classification type, property mapper and SQL executer all pass straight to the
 * base class.
 */
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.Concepts.Import.ArticleImporter
{
    sealed internal class ArticleClassificationFromCodeImportAttribute : ImportClassificationFromCodeImportAttribute<Article>
    {
        public ArticleClassificationFromCodeImportAttribute(ClassificationType classificationType, IItemPropertyMapper<Article> propertyMapper, ISqlExecuter sqlExecuter)
            : base(classificationType, propertyMapper, sqlExecuter)
        {
        }

    }
}
