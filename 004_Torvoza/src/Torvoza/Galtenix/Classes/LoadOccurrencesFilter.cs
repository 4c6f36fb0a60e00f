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
        HideNotToBeModeled = 1 << 1,
        // The names the add-ins' occurrence lists give the same filters ("FFE" are the articles):
        // no bit hides nothing, so every occurrence is loaded.
        All = None,
        NotToBeModeled = HideNotToBeModeled,
        TBMRemoved = HideNotToBeModeled,
        SubFFE = HideSubArticles,
        HideSubFFE = HideSubArticles,
        SubFFERemoved = HideSubArticles
    }
}
