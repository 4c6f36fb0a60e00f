using System;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Bits may be combined to hide sub-articles and occurrences that are not to be modeled.
    /// </summary>
    [Flags]
    public enum LoadOccurrencesFilter
    {
        None = 0,
        HideSubArticles = 1,
        HideNotToBeModeled = 1 << 1
    }
}
