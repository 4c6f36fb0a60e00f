using System;
using Frontend.Infrastructure.Commands;

namespace Torvoza.Galtenix.AddOns.ArchiCAD
{
    /// <summary>
    /// The uninstall twin of InstallArchicadCommand (the client's settings menu offers both): removes the
    /// add-on from every ArchiCAD installation, as the VO project window's uninstall entry does.
    /// </summary>
    public class UnInstallArchicadCommand : CommandBase
    {
        private readonly Action refreshAction;
        private readonly Installer archicadInstaller;

        public UnInstallArchicadCommand(Action refreshAction)
        {
            this.refreshAction = refreshAction;
            archicadInstaller = Installer.GetInstance();
        }

        public override bool CanExecute(object parameter)
        {
            // Only enabled while some installation holds the add-on.
            return archicadInstaller != null && archicadInstaller.AnyAddOnInstalled();
        }

        public override void Execute(object parameter)
        {
            // The files can only be removed while ArchiCAD is closed; if the user keeps it open,
            // nothing is removed and nothing is refreshed.
            if (archicadInstaller == null || !Installer.EnsureArchiCADNotRunning())
            {
                return;
            }
            archicadInstaller.UnRegister();
            refreshAction.Invoke();
        }
    }
}
