/*
 * Command that runs the plug-in uninstaller through RevitPluginService; it is enabled only on a
 * 64-bit OS where the service's check reports an installation.
 */
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using System;
using FrontendCommandBase = Frontend.Infrastructure.Commands.CommandBase;
using System.Windows;

namespace Galtenix.Client
{
    class UninstallRevitPluginCommand : FrontendCommandBase
    {
        private readonly RevitPluginService revitPluginService;

        public UninstallRevitPluginCommand(RevitPluginService revitPluginService)
        {
            this.revitPluginService = revitPluginService;
        }

        public override bool CanExecute(object parameter)
        {
            if (!Environment.Is64BitOperatingSystem)
                return false;

            // Each CanExecute evaluation starts the installer's check process again; the 64-bit
            // test above skips it on 32-bit systems.
            return revitPluginService.IsRevitInstalled();
        }

        public override void Execute(object parameter)
        {
            revitPluginService.Uninstall();
        }

    }
}
