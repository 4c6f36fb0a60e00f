/*
 * Common base type, so a group's children can mix groups and single items.
 */
namespace Galtenix.Components.UI.Views.Mapping
{
    public abstract class GroupOrSingleItem
    {
    }
}
