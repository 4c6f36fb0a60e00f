using System.ComponentModel;
using System.Windows;
using Frontend.WPF.ViewModel;

namespace Frontend.WPF.Services
{
    /// <summary>
    /// All methods block until the user answers, so callers should not invoke them from background
    /// threads without marshalling to the UI thread.
    /// </summary>
    public interface IMessageBoxService
    {
        /// <summary>
        /// Shows a Message Box with custom flags, this is here to provide maximum flexibility, however
        /// please DONT USE IT because it is Error Prone, and also directly violates our Localisation strategy
        /// </summary>
        /// <param name="message">The Message</param>
        /// <param name="caption">The Caption</param>
        /// <param name="buttons">The Buttons Selector</param>
        /// <param name="image">The Image Selector</param>
        /// <param name="defaultResult">The Default Result</param>
        /// <returns>The Result that the user has selected</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        MessageBoxResult Show(string message, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult);

        /// <summary>
        /// Shows a Confirmation Box to the User
        /// </summary>
        /// <param name="message">The Message</param>
        /// <param name="caption">The Caption</param>
        /// <returns>The Result that the user has selected</returns>
        bool Confirm(string message, string caption);

        /// <summary>
        /// Shows an Inform Box to the User
        /// </summary>
        /// <param name="message">The Message</param>
        /// <param name="caption">The Caption</param>
        void Inform(string message, string caption);

        /// <summary>
        /// Shows a Warn Box to the User
        /// </summary>
        /// <param name="message">The Message</param>
        /// <param name="caption">The Caption</param>
        void Warn(string message, string caption);

        /// <summary>
        /// Sets the correct owner of Dialog
        /// </summary>
        /// <param name="win">An Dialog Window</param>
        /// <param name="viewModel">def viewModel</param>
        /// <param name="setOwner">define if the owner have to set. It can be false if define it somewhere else</param>
        /// <returns>The Result that the user has selected</returns>
        bool ShowDialog(Window win, ViewModelBase viewModel, bool setOwner);

        /// <summary>
        /// Shows a generic dialog (on top of the owner window)
        /// </summary>
        /// <param name="win">An Dialog Window</param>
        /// <returns>The Result that the user has selected</returns>
        bool? ShowDialog(Window win);

        /// <summary>
        /// Shows a Stop Box to the User
        /// </summary>
        /// <param name="message">The Message</param>
        /// <param name="caption">The Caption</param>
        void Stop(string message, string caption);

        /// <summary>
        /// Outputs a generic Exception Dialog
        /// </summary>
        /// <param name="message">The Exception Message</param>
        void Error(string message);

        /// <summary>
        /// Shows a Message Box with Yes/No/Cancel options and Stop Icon and inits it with Cancel
        /// </summary>
        /// <param name="message">The Message</param>
        /// <param name="caption">The Caption</param>
        /// <returns>The Result that the user has selected</returns>
        MessageBoxResult YesNoCancel(string message, string caption);

        /// <summary>
        /// Shows a Message Box with Yes/No options and Question Icon and inits it with Yes
        /// </summary>
        /// <param name="message">The Message</param>
        /// <param name="caption">The Caption</param>
        /// <returns>The Result that the user has selected</returns>
        MessageBoxResult YesNo(string message, string caption);

        /// <summary>
        /// Outputs a generic Exception Dialog
        /// </summary>
        /// <param name="error">The thrown Exception</param>
        /// <param name="message">The Exception Message</param>
        void ErrorWithDetail(string error, string message);

        /// <summary>
        /// Display Ok/Cancel  message box and return result.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        MessageBoxResult OkCancel(string message, string caption);
    }
}
