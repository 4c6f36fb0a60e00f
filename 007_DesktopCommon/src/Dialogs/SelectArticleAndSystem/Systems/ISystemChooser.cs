namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Systems
{
    using Domain;

    using Infrastructure.Notification;

    /// <summary>
    /// Represents <see cref="System"/> picker of <see cref="SelectArticleWindow"/>.
    /// </summary>
    public interface ISystemChooser
    {
        /// <summary>
        /// Represents handler to warn invalid <see cref="System"/>.
        /// </summary>
        WeakEvent IsValidChanged { get; set; }

        /// <summary>
        /// Name for the system to create, used together with CreateNewSystem.
        /// </summary>
        string NewSystemName { get; }

        /// <summary>
        /// When true, the dialog creates a system named by NewSystemName rather than using
        /// SelectedSystem.
        /// </summary>
        bool CreateNewSystem { get; }

        System SelectedSystem { get; }
    }
}
