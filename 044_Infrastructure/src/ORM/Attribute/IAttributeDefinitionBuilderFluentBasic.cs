/*
 * SetVolatile returns TFluent, so it chains with the other builder calls.
 */
using System;

namespace Infrastructure.ORM.Attribute
{
    public interface IAttributeDefinitionBuilderFluentBasic<out TFluent>
    {
        TFluent SetVolatile();
    }
}
