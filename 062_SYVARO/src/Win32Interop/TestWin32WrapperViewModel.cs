/*
 * View model that sets itself as the DataContext of a TestWin32Wrapper and exposes the stored
 * native handle as a Win32UserControl through Content.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SYVARO.Win32Interop
{
    public class TestWin32WrapperViewModel : INotifyPropertyChanged
    {
        private readonly int controlHandle;

        public event PropertyChangedEventHandler PropertyChanged;

        public TestWin32WrapperViewModel(TestWin32Wrapper view, int controlHandle)
        {
            this.View = view;

            this.controlHandle = controlHandle;

            // Set after the handle is stored, so Content is ready when bindings first read it.
            this.View.DataContext = this;
        }

        public TestWin32WrapperViewModel(int controlHandle)
            : this(new TestWin32Wrapper(), controlHandle)
        {
        }

        public TestWin32Wrapper View { get; private set; }

        /// <summary>
        /// Each read builds a new Win32UserControl for the same handle, so a binding that re-reads
        /// Content gets a fresh host.
        /// </summary>
        public Win32UserControl Content => new Win32UserControl(this.controlHandle);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
