/*
 * Declares a single parameterless Save returning a bool.
 */
namespace Integration.Concepts
{
    public interface ICanSave
    {
        bool Save();
    }
}
