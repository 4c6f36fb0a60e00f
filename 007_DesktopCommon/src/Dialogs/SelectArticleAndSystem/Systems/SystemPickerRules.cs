namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Systems
{
    /// <summary>
    /// Provides rules to define actions which can take user
    /// in the Select <see cref="Domain.System"/> picker of the <see cref="SelectArticleWindow"/>.
    /// </summary>
    public enum SystemPickerRules
    {
        /// <summary>
        /// The user may only enter a new system.
        /// </summary>
        OnlyCreate,

        OnlySelect,

        SelectAndCreate,

        /// <summary>
        /// The user can neither pick nor create a system.
        /// </summary>
        Neither
    }
}
