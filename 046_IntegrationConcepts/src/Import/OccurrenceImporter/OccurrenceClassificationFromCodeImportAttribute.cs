/*
 * Binds the generic classification-from-code import attribute to occurrences. The constructor only
 * forwards the classification type, property mapper and SQL executer to the base class.
 */
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    sealed class OccurrenceClassificationFromCodeImportAttribute : ImportClassificationFromCodeImportAttribute<Occurrence>
    {
        public OccurrenceClassificationFromCodeImportAttribute(ClassificationType classificationType, IItemPropertyMapper<Occurrence> propertyMapper, ISqlExecuter sqlExecuter) : base(classificationType, propertyMapper, sqlExecuter)
        {
        }
    }
}
