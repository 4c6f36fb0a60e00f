/*
 * Attribute that carries read-only named parameters for its query.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM.Attribute
{
    public interface IAttributeWithQueryParams
    {
        IReadOnlyDictionary<string, object> QueryParams { get; }
    }
}
