/*
 * Rates how a configuration's categories match an item's category, as a ConfigMatchType.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface ICanMatchToItemWithCategory
    {
        ConfigMatchType IsMatch(IHaveCategory externalItem);
    }
}
