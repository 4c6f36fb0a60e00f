/*
 * Defines an attribute with a fixed label and type that maps to no database attribute; it is
 * read-only unless stated otherwise.
 */
using Infrastructure.Property.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.ORM.Attribute
{
    public class StaticAttributeDefinition : AttributeDefinition
    {
        public StaticAttributeDefinition(string stringId, FormattableString labelFormat, AttributeType attributeType)
            : this(stringId, labelFormat, attributeType, true)
        { }

        public StaticAttributeDefinition(string stringId, FormattableString labelFormat, AttributeType attributeType, bool isReadonly)
            : base(stringId)
        {
            LabelFormat = labelFormat;
            AttributeType = attributeType;
            IsReadOnly = isReadonly;
        }

        public override IEnumerable<DbAttributeDefinition> ToDbAttributes()
        {
            // Empty, so this definition contributes nothing to database attribute lists.
            return Enumerable.Empty<DbAttributeDefinition>();
        }

    }
}
