/*
 * Binds the generic classification-from-code import attribute to occurrences. It adds no behavior
 * of its own and passes the classification type, property mapper and SQL executer straight to the
 * base class.
 */
namespace Integration.Concepts.Import.ArticleImporter {
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Property.Mapper;
    using Domain;

    sealed class OccurrenceClassificationFromCodeImportAttribute :
                                                               ImportClassificationFromCodeImportAttribute<Occurrence> {

        public OccurrenceClassificationFromCodeImportAttribute(ClassificationType classificationType, IItemPropertyMapper<Occurrence> propertyMapper, ISqlExecuter sqlExecuter)
            : base(classificationType, propertyMapper, sqlExecuter) {
        }
    }
}
