/*
 * Three error modes, UI, Handle and Throw. UI is zero, so an unset field holds it.
 */
namespace SybeTra.Torvoza.Galtenix.Library
{
    public enum ErrorHandling
    {
        UI = 0,
        Handle = 1,
        Throw = 2
    }
}
