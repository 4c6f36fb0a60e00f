/*
 * An external attribute definition that can read an element value from an object, optionally as a
 * requested type, and write a value back.
 */
using Infrastructure.Syntax;
using Integration.Concepts.Model;

namespace Integration.Concepts.Configurations
{
    public interface IExternalCustomAttributeDefinition : IExternalAttributeDefinition
    {
        ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType);

        bool SetValueTo(object toObject, ElementValue value);
    }
}
