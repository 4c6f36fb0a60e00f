/*
 * Saves a perspective module's current layout as the user layout through the injected
 * LayoutHandler; nothing else about the module is stored.
 */
using Desktop.Common.Perspective.Infrastructure;

namespace Desktop.Common.MainViews
{
    public class PerspectiveMainViewStateSaver
    {
        private readonly LayoutHandler layoutHandler;

        public PerspectiveMainViewStateSaver(LayoutHandler layoutHandler)
        {
            this.layoutHandler = layoutHandler;
        }

        public void SaveState(IPerspectiveModule perspectiveModule)
        {
            layoutHandler.SaveUserLayout(perspectiveModule.CurrentLayout);
        }
    }
}
