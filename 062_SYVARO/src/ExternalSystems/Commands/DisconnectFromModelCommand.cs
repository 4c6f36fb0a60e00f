/*
 * A menu command that disconnects the current project from its IFC model. It is enabled only while
 * the project reports an IFC connection. Execute wraps the project in a connection manager and
 * calls Disconnect. EDM errors are shown to the user in a message box, and any other exception is
 * rethrown.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary;

namespace SYVARO.ExternalSystems.Commands
{
    public class DisconnectFromModelCommand : MidafenCommand
    {
        public DisconnectFromModelCommand(Mediator scope) : base(scope)
        {
        }
        public override string Title
        {
            get { return Language.GetLang("LANG_DISCONNECT"); }
        }

        public override bool CanExecute(object parameter)
        {
            return ProjectBase.CurrentInstance.ConnectedToIfc;
        }

        public override void Execute(object parameter)
        {
            try
            {
                var project = ProjectBase.CurrentInstance;
                EDMConnectionManager.CreateWithExistingProjectConnection((Project) project).Disconnect();
            }
            catch (System.ApplicationException ex)
            {
                // The check compares exact runtime types, so a subclass of either exception, like
                // any other ApplicationException, goes to the rethrow.
                if (ex.GetType() == typeof (Torvoza.Galtenix.Library.EdmException) || 
                    ex.GetType() == typeof (EdmManagerException))
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, Language.GetLang("LANG_ERROR"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else
                {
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
