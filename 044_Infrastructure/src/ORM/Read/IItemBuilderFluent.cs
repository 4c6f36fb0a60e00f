using System.ComponentModel;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Read
{
    /// <summary>
    /// Fluent options for a builder.
    /// </summary>
    public interface IItemBuilderFluent<TDbItem> where TDbItem : IParametricItem
    {
        // For unit testing
        [EditorBrowsable(EditorBrowsableState.Never)]
        void AllowPartialEntities();
    }
}
