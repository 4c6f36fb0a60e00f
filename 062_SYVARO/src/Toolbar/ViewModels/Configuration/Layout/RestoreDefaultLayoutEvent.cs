/*
 * Message published to ask that the layout of the perspective with the given module type be reset
 * to defaults.
 */
using System.Resources;
using Desktop.Common.Perspective;

namespace SYVARO.Toolbar.ViewModels.Configuration.Layout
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
