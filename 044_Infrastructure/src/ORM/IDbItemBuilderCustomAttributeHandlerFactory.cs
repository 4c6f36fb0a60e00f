/*
 * Gets a custom attribute handler for TItem from a handler Type.
 */
using System;

namespace Infrastructure.ORM
{
    public interface IDbItemBuilderCustomAttributeHandlerFactory
    {
        IDbItemBuilderCustomAttributeHandler<TItem> Get<TItem>(Type type);
    }
}
