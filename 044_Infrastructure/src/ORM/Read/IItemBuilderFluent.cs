using System.ComponentModel;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Read
{
    /// <summary>
    /// Fluent options for a builder (the builders' own AllowPartialEntities is on IDbItemBuilder).
    /// </summary>
    public interface IItemBuilderFluent<TDbItem> where TDbItem : IParametricItem
    {
    }
}
