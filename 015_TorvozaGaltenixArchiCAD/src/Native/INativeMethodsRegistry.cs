/*
 * Declares a registry that ensures every native method is registered.
 */
namespace Torvoza.Galtenix.ArchiCAD.Native
{
    public interface INativeMethodsRegistry
    {
        void EnsureAllMethodsAreRegistered();
    }
}
