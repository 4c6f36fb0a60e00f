using Frontend.WPF.View;

namespace Frontend.WPF.ViewModel
{
    /// <summary>
    /// Very small interface for ViewModels that are created before their View
    /// </summary>
    public interface IViewModelFirstViewModelBase : IViewModelBase
    {
        /// <summary>
        /// May be null until Load has run, since the view model exists before its view.
        /// </summary>
        IView View { get; }

        /// <summary>
        /// Run Command Unload
        /// </summary>
        void Unload();

        /// <summary>
        /// Run Command Load
        /// </summary>
        void Load();
    }
}
