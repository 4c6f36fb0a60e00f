namespace Domain.Services
{
    /// <summary>
    /// Which articles a swap may offer; None is the default value 0.
    /// </summary>
    public enum SwapOptions
    {
        None = 0,
        Any = 1,
        OnlySuggested = 2,
        SuggestionsOrAny = 3,
        // The names the swap menus use: a free choice of item, the suggested items, or both.
        Specification = Any,
        Suggestions = OnlySuggested,
        Both = SuggestionsOrAny,
        SuggestionsWithAny = SuggestionsOrAny
    }
}
