/*
 * Reports whether anything is bound, or whether a specific PropertyInfo is bound.
 */
using System.Reflection;

namespace Infrastructure.ORM.Attribute
{
    public interface ICanBindProperty
    {
        bool IsBound { get; }
        bool IsBoundTo(PropertyInfo propertyInfo);
    }
}
