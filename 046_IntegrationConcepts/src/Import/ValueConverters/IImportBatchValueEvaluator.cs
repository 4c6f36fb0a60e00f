/*
 * Internal contract, since it has no access modifier, that converts or evaluates a whole batch of
 * values at once with a settable set of attribute definitions.
 */
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;

namespace Integration.Concepts.Import.ValueConverters
{
    interface IImportBatchValueEvaluator
    {
        IEnumerable<AttributeDefinition> LoadWithAttributeDefinitions { get; set; }

        void BatchConvertEvaluate(IEnumerable<object> values);
    }
}
