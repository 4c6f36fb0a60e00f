/*
 * Command that installs the plug-in through RevitPluginService; it can execute only on a 64-bit OS
 * where the service's installer check succeeds.
 */
using System;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using FrontendCommandBase = Frontend.Infrastructure.Commands.CommandBase;

namespace Galtenix.Client
{
    internal class InstallRevitPluginCommand : FrontendCommandBase
    {
        private readonly RevitPluginService revitPluginService;

        public InstallRevitPluginCommand(RevitPluginService revitPluginService)
        {
            this.revitPluginService = revitPluginService;
        }

        public override bool CanExecute(object parameter)
        {
            if (!Environment.Is64BitOperatingSystem)
                return false;
            // IsRevitInstalled starts an external process, so each CanExecute query runs it again.
            return revitPluginService.IsRevitInstalled();
        }

        public override void Execute(object parameter)
        {
            revitPluginService.Install();
        }
    }
}
