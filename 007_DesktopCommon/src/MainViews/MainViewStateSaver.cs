/*
 * Saves a module's state by switching on its runtime type. Perspective modules have their current
 * layout saved through PerspectiveMainViewStateSaver; modules of any other type are ignored.
 */
using Infrastructure.Helpers;

namespace Desktop.Common.MainViews
{
    public class MainViewStateSaver
    {
        private readonly PerspectiveMainViewStateSaver perspectiveMainViewStateSaver;

        public MainViewStateSaver(PerspectiveMainViewStateSaver perspectiveMainViewStateSaver)
        {
            this.perspectiveMainViewStateSaver = perspectiveMainViewStateSaver;
        }

        public void SaveState(IModule module)
        {
            new SimpleTypeSwitch()
                .Case<IPerspectiveModule>(() => perspectiveMainViewStateSaver.SaveState((IPerspectiveModule)module))
                .CaseDefault(() => { })
                .Switch(module.GetType());
        }
    }
}
