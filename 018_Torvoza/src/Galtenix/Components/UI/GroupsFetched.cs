/*
 * Declares an empty class with no members and no behavior of its own.
 */
namespace Galtenix.Components.UI
{
    public class GroupsFetched
    {
    }
}
