/*
 * Declares a view that can take a ControlHost through SetControl.
 */
using Frontend.WPF.View;

namespace SYVARO.Win32Interop
{
    public interface IWin32Host : IView
    {
        void SetControl(ControlHost control);
    }
}
