namespace Frontend.Controls.WPF
{
    /// <summary>
    /// Allows errors from background tasks etc. to be presented to the user.
    /// </summary>
    public interface IErrorPresenter
    {
        /// <summary>
        /// Shows an error with a title, a message and details.
        /// </summary>
        void PresentError(string title, string message, string details);
    }
}
