/*
 * Generic import attribute factory that passes every definition to
 * BasicImportAttributeProvider.GetBasicImportAttributeFor and returns its result.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Import
{
    public class SimpleImportAttributeProvider<TDbItem> : IImportAttributeFactory<TDbItem>
    {
        public IImportAttribute Get(IAttributeDefinition definition)
        {
            return BasicImportAttributeProvider.GetBasicImportAttributeFor(definition);
        }
    }
}
