/*
 * A visibility notifier for the model equipment pane, built on the shared pane notifier with a
 * login provider.
 */
using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.Panel;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    public class ModelEquipmentVisibilityNotifier : PaneVisibilityNotifierBase,IModelEquipmentVisibilityNotifier
    {
        public ModelEquipmentVisibilityNotifier(ILoginProvider loginProvider) : base(loginProvider) {}
        }
}
