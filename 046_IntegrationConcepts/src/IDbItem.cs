/*
 * Joins ICanSave and IParametricItem and adds a read-only IsEditable flag.
 */
using Infrastructure.ORM;

namespace Integration.Concepts
{
    public interface IDbItem : ICanSave, IParametricItem
    {
        bool IsEditable { get; }
    }
}
