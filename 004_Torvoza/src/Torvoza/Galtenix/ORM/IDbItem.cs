/*
 * A database item combining parametric read and write access, saving, and an editability flag.
 */
using Infrastructure.ORM;

namespace Torvoza.Galtenix.ORM
{
    public interface IDbItem : IParametricItem, IParametricItemRead, ICanSave
    {
        bool IsEditable { get; }
    }
}
