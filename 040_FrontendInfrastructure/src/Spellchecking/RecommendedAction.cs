namespace Frontend.Infrastructure.Spellchecking {
    /// <summary>
    /// What to do about a spelling error.
    /// </summary>
    public enum RecommendedAction {
        None,
        GetSuggestions,
        Replace,
        Delete
    }
}
