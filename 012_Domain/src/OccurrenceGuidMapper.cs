/*
 * Maps the occurrence_guid table to OccurrenceGuid, linking a text ifc_guid to the occurrence_id
 * of an occurrence, which is declared as an integer attribute.
 */
using Infrastructure;
using Infrastructure.ORM;
using System;
using System.Linq.Expressions;

namespace Domain
{
    public class OccurrenceGuidMapper : DbItemMapper<OccurrenceGuid>
    {
        public OccurrenceGuidMapper() : base("occurrence_guid")
        {
            Value("ifc_guid")
                .BindTo(x => x.Guid);
            Value("occurrence_id")
                .BindTo(x => x.OccurrenceId)
                .WithAttributeType(AttributeDataType.Integer);
        }
    }
}
