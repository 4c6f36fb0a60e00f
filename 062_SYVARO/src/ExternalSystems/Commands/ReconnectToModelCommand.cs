/*
 * Restores a lost connection between the current project and its model. CanExecute offers this
 * only when the current instance is a Project that is not connected and a connection manager built
 * from the project's existing connection reports it can reconnect. Execute builds such a manager
 * again and reconnects, turning two specific connection errors into a warning box.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SYVARO.ExternalSystems.Commands
{
    public class ReconnectToModelCommand : MidafenCommand
    {
        public ReconnectToModelCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_RECONNECT"); }
        }

        public override bool CanExecute(object parameter)
        {      
            var project = ProjectBase.CurrentInstance as Project;

            if (project == null || project.ConnectedToIfc)
                return false;          
            // A new manager is built on every CanExecute call; nothing is kept between calls.
            return EDMConnectionManager.CreateWithExistingProjectConnection(project).CanReconnect();
        }

        public override void Execute(object parameter)
        {
            var edmConnectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(ProjectBase.CurrentInstance as Project);
            try
            {
                edmConnectionManager.Reconnect();
            }
            catch (ApplicationException ex)
            {
                // Exact type comparison, not is: subclasses of these two types are rethrown like
                // any other ApplicationException.
                if (ex.GetType() == typeof(EdmException) || ex.GetType() == typeof(EdmManagerException))
                {
                    MessageBox.Show(ex.Message, Language.GetLang("LANG_WARNING"), MessageBoxButton.OK);
                }
                else
                {
                    // throw; keeps the original stack trace; exceptions not derived from
                    // ApplicationException are not caught at all.
                    throw;
                }
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
