/*
 * Message naming the perspective type whose default layout should be restored; the type stays
 * settable.
 */
using Desktop.Common.MainViews;

namespace Desktop.Common.Perspective.Infrastructure
{
    public class RestoreDefaultLayoutEvent
    {
        public RestoreDefaultLayoutEvent(ModuleType perspectiveType)
        {
            PerspectiveType = perspectiveType;
        }

        public ModuleType PerspectiveType { get; set; }
    }
}
