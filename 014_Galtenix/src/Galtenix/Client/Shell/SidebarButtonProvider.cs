/*
 * Builds the sidebar buttons once, on first access, from every module that has a main button,
 * sorted by MainButtonDesiredOrder. Each button's command makes its own module the current module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Commands;

namespace Galtenix.Client.Shell
{
    internal class SidebarButtonProvider : ISidebarButtonProvider
    {
        private readonly IModuleManager moduleManager;
        private readonly Lazy<IEnumerable<SidebarButtonViewModel>> internalButtons;

        public SidebarButtonProvider(IModuleManager moduleManager)
        {
            this.moduleManager = moduleManager;
            // ExecutionAndPublication lets only one thread build the list; the other threads wait
            // and then get the same instances.
            this.internalButtons = new Lazy<IEnumerable<SidebarButtonViewModel>>(() => this.InternalGetButtons(), LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public IEnumerable<SidebarButtonViewModel> Buttons => this.internalButtons.Value;

        private IEnumerable<SidebarButtonViewModel> InternalGetButtons()
        {
            // OrderBy is a stable sort, so modules with equal desired order keep the order the
            // module manager lists them in.
            var allButtons = this.moduleManager.Modules
                .Where(view => view.HasMainButton)
                .OrderBy(view => view.MainButtonDesiredOrder)
                .Select(mainView => new SidebarButtonViewModel(mainView, new DelegateCommand<IModule>(o => this.SetSelectedMainView(mainView))))
                .ToList();
            return allButtons;
        }
        private void SetSelectedMainView(IModule selectedModule)
        {
            if (selectedModule == null)
            {
                // Fires only if a captured module is null, which happens when the command runs.
                throw new System.ArgumentNullException(nameof(selectedModule));
            }

            this.moduleManager.SetCurrentModule(selectedModule);
        }
    }
}
