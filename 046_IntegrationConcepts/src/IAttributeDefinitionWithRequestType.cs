/*
 * Exposes an attribute definition's element value request type, read-only.
 */
using Integration.Concepts.Model;

namespace Integration.Concepts
{
    public interface IAttributeDefinitionWithRequestType
    {
        IGetElementValueRequestType GetElementValueRequestType { get; }
    }
}
