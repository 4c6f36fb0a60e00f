/*
 * Message pairing a layout with a perspective type; the layout is non-null and fixed, while the
 * type can be changed later.
 */
using Desktop.Common.MainViews;
using Infrastructure.Extensions;

namespace Desktop.Common.Perspective.Infrastructure
{
    public class SetLayoutEvent
    {
        public SetLayoutEvent(Layout layout, ModuleType perspectiveType)
        {
            // Throws before anything is assigned when layout is null.
            layout.ThrowIfNull("layout");
            Layout = layout;
            PerspectiveType = perspectiveType;
        }

        public Layout Layout { get; private set; }
        public ModuleType PerspectiveType { get; set; }
    }
}
