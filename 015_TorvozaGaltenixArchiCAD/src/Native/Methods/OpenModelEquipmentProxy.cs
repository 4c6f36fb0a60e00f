/*
 * Asks the native add-on to open its equipment pane and reports whether it came back as the
 * expected control.
 */
using System.Windows.Controls;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
	using Frontend.Infrastructure.DI;
    using ModelEquipment;

    public class OpenModelEquipmentProxy : ICanOpenModelEquipment, IDiscoverableNativeMethod
    {
        public bool OpenModelEquipment(GetZoneOption option)
        {
            var control = AddOnDispatcher<UserControl>.InvokeCallbackSafely(() =>
            {
                UserControl pane;
                ErrorDescription errDesc;
                var success = Container.Instance.Get<OpenModelEquipmentDelegate>().Invoke(out pane, out errDesc);

                return new AddOnDispatcher<UserControl>.ResultContainer(success, pane, errDesc);
            });

            // True only for a non-null control whose DataContext is a
            // LoginOrModelEquipmentPaneViewModel; any other pane, or no pane, yields false.
            if (control != null && control.DataContext is LoginOrModelEquipmentPaneViewModel)
            {
                return true;
            }

            return false;
        }
    }
}
