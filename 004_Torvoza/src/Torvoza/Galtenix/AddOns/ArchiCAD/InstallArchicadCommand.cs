/*
 * Command that registers the ArchiCAD add-ons through the shared Installer instance and then runs
 * the refresh callback supplied by its creator.
 */
using System;
using Frontend.Infrastructure.Commands;

namespace Torvoza.Galtenix.AddOns.ArchiCAD
{
    public class InstallArchicadCommand : CommandBase
    {
        private readonly Action refreshAction;
        private readonly Installer archicadInstaller;

        public InstallArchicadCommand(Action refreshAction)
        {
            this.refreshAction = refreshAction;
            archicadInstaller = Installer.GetInstance();
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled only when an installer exists and at least one add-on is missing or out of
            // date.
            return archicadInstaller != null && !archicadInstaller.AllAddOnInstalledAndUpToDate();
        }

        public override void Execute(object parameter)
        {
            // Parsed as null || (installed && !notRunning). When add-ons are already present,
            // ArchiCAD must be closed first; otherwise the command stops without registering or
            // refreshing.
            if (archicadInstaller == null || archicadInstaller.AnyAddOnInstalled() && !Installer.EnsureArchiCADNotRunning()) {
                return;
            }
            archicadInstaller.Register();
            refreshAction.Invoke();
        }
    }
}
