/*
 * Builds the main-view content for each of the three module kinds. Perspective modules get a
 * PanesViewModel resolved from the container and loaded with the module. Legacy modules get a host
 * that wraps the module's window-building function and dispose action. Custom modules get an
 * instance of their declared view type from the container.
 */
using Desktop.Common.Dialogs.Legacy;
using Desktop.Common.MainViews;
using Galtenix.Client.Shell.Perspectives;
using Frontend.Infrastructure.DI;
using Frontend.WPF.View;
using Infrastructure.Extensions;

namespace Galtenix.Client.Shell
{
    internal class ContentFactory
    {
        public PanesViewModel CreatePerspectiveMainViewContent(IPerspectiveModule module)
        {
            module.ThrowIfNull(nameof (module));
            PanesViewModel model = Container.Instance.Get<PanesViewModel>();
            model.Load(module);
            return model;
        }

        public LegacyContentHostView CreateLegacyMainViewContent(IVulcanModule module)
        {
            module.ThrowIfNull(nameof(module));
            return new LegacyContentHostView(new ControlHost(module.BuildWindowFunc, module.DisposeAction));
        }

        public IView CreateCustomViewContent(ICustomModule module)
        {
            module.ThrowIfNull(nameof(module));
            return (IView) Container.Instance.Get(module.ViewType);
        }
    }
}
