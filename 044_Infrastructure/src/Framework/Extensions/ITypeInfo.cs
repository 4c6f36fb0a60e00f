/*
 * Reports whether a type has a parameterless default constructor.
 */
namespace Infrastructure.Framework.Extensions
{
    public interface ITypeInfo
    {
        bool HasDefaultConstructor { get; }
    }
}
