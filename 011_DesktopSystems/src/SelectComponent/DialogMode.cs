namespace Desktop.Systems.SelectComponent
{
    /// <summary>
    /// What a component selection dialog lists: the suggested components, or the results of the
    /// user's search.
    /// </summary>
    public enum DialogMode
    {
        ShowSuggestion,
        Search
    }
}
