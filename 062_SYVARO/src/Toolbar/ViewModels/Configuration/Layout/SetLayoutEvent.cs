/*
 * Message carrying a layout to apply to the perspective of the given module type. Layout is set
 * only through the constructor, which passes it to ThrowIfNull first, while PerspectiveType stays
 * publicly settable.
 */
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Infrastructure.Extensions;

namespace SYVARO.Toolbar.ViewModels.Configuration.Layout
{
    public class SetLayoutEvent
    {
        public SetLayoutEvent(Desktop.Common.Perspective.Infrastructure.Layout layout, ModuleType perspectiveType)
        {
            layout.ThrowIfNull("layout");
            Layout = layout;
            PerspectiveType = perspectiveType;
        }

        public Desktop.Common.Perspective.Infrastructure.Layout Layout { get; private set; }
        public ModuleType PerspectiveType { get; set; }
    }
}
