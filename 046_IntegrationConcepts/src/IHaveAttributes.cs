/*
 * Declares lookup of a DbAttribute by a string name id.
 */
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts
{
    public interface IHaveAttributes
    {
        DbAttribute GetAttribute(string nameId);
    }
}
