using StartMidafenTopWindow = CsProjectLibrary.StartMidafenTopWindow;
namespace Galtenix.Client.Shell.Midafen
{
    using Frontend.WPF.Utils;
    using Frontend.WPF.View;
    using Frontend.WPF.ViewModel;
    using System.Windows.Threading;
    using CsProjectLibrary;

    internal class MidafenViewModel : ViewModelBase
    {
        private readonly UiThreadMarshaller threadMarshaller;
        private readonly StartMidafenTopWindow startWindow;

        public IUnloadableView LegacyContentHost { get; }

        /// <summary>
        /// Disposal is queued on the UI thread at normal priority because the start window belongs
        /// to that thread.
        /// </summary>
        private void CloseStartWindow()
        {
            threadMarshaller.MarshallMethod(() => startWindow.Dispose(), DispatcherPriority.Normal);
        }
    }
}
