using System;
using System.ComponentModel;
using Frontend.WPF.View;

namespace Frontend.WPF.ViewModel
{
    /// <summary>
    /// Represents the basic implementation of a ViewModel. Provides access to Property Changed stuff and to the ViewModel's View. 
    /// </summary>
    public interface IViewModelBase
    {
        /// <summary>
        /// Redeclared here so code typed as this interface can subscribe without depending on
        /// INotifyPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Can be used to request a close of the popup window in which this ViewModel is shown.
        /// </summary>
        event Action RequestCloseAction;

        /// <summary>
        /// Event controls if system are able to close and window or dialog or not.
        /// </summary>
        event EventHandler RequestCloseEventHandler;

        /// <summary>
        /// Observable property which represents the result of a popup window. 
        /// Only to be used in the context of popup windows.
        /// </summary>
        bool DialogResult { get; set; }

        /// <summary>
        /// Action run on Init of ViewModel.
        /// </summary>
        Action OnInit { get; }

        /// <summary>
        /// Command overridable, can retrn if system are able to close and window or dialog or not.
        /// </summary>
        /// <returns></returns>
        bool CanClose();
    }

    /// <summary>
    /// Covariant in TV, so a view model of a derived view can be used where a base view type is
    /// expected.
    /// </summary>
    public interface IViewModelBase<out TV> : IViewModelBase where TV : IView
    {
        TV View { get; }
    }
}
