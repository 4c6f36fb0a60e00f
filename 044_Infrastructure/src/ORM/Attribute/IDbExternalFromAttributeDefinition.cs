/*
 * Supplies an extra FROM clause part and the parameters its join needs.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM.Attribute
{
    public interface IDbExternalFromAttributeDefinition
    {
        string FromPart { get; }

        Dictionary<string, object> JoinParameters { get; }
    }
}
