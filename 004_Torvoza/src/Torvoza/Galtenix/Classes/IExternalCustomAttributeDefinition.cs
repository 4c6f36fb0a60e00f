/*
 * Adds reading a value from an object and writing one, with SetValueTo returning a bool.
 */
namespace Torvoza.Galtenix.Classes {
    public interface IExternalCustomAttributeDefinition : IExternalAttributeDefinition {
        object GetValueFrom( object fromObject );
        bool SetValueTo( object toObject, object value );
    }
}
