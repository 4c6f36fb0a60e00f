/*
 * External attribute definition that can also read a value from an arbitrary object, write one to
 * it, and compare itself with other definitions.
 */
using System;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IExternalCustomAttributeDefinition : IExternalAttributeDefinition, IEquatable<IExternalAttributeDefinition>
    {
        ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType);
        bool SetValueTo(object toObject, ElementValue value);
    }
}
