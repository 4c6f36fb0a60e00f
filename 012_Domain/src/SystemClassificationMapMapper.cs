/*
 * Maps system_classification rows onto SystemClassificationMap. The classification type and the
 * system stay integer columns, while classification_entry_id is resolved to a ClassificationEntry
 * object; SystemPropertyMapper fixes the type id for each classification type.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class SystemClassificationMapMapper : DbItemMapper<SystemClassificationMap>
    {
        public SystemClassificationMapMapper() : base("system_classification")
        {
            Value("classification_type_id").BindTo(x => x.ClassificationTypeId).WithAttributeType(AttributeDataType.Integer);
            Value("system_id").BindTo(x => x.SystemId).WithAttributeType(AttributeDataType.Integer);
            BelongsTo<ClassificationEntry>("classification_entry_id").BindTo(x => x.ClassificationEntry);
        }
    }
}
