/*
 * Rates how well this object matches an external item's category, returning a ConfigMatchType.
 */
using Integration.Concepts.Syncing;

namespace Integration.Concepts
{
    public interface ICanMatchToItemWithCategory
    {
        ConfigMatchType IsMatch(IHaveCategory externalItem);
    }
}
