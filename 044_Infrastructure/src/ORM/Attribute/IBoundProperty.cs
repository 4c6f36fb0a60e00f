/*
 * Bindable attribute that also exposes the PropertyInfo it is bound to.
 */
using System.Reflection;

namespace Infrastructure.ORM.Attribute
{
    public interface IBoundProperty : ICanBindProperty
    {
        PropertyInfo PropertyInfo { get; }
    }
}
