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

        /// <summary>
        /// Held nowhere (its readonly fields were never set): the form of FunctionProgramViewModel's, whose start window
        /// and host this mirrors. MidafenView binds LegacyContentHost, which hosts the VO start window (the TDB view
        /// window) and disposes it on the UI thread when the host unloads.
        /// </summary>
        public MidafenViewModel(UiThreadMarshaller threadMarshaller)
        {
            this.threadMarshaller = threadMarshaller;
            startWindow = new StartMidafenTopWindow();
            LegacyContentHost = new Desktop.Common.Dialogs.Legacy.LegacyContentHostView(new Desktop.Common.Dialogs.Legacy.ControlHost(startWindow.Start, CloseStartWindow));
        }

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
