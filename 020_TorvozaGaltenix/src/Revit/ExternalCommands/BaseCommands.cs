using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// galteNix wrapper for login command exposed to user
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class LoginCommand : IExternalCommand
    {
        /// <summary>
        /// run the command
        /// </summary>
        /// <param name="commandData">data</param>
        /// <param name="message">message display in case of error</param>
        /// <param name="elements">unused</param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Exceptions are routed to CommandErrorHandling and the command still returns
            // Succeeded.
            try
            {
                GaltenixRevitPlugin plugin = GaltenixRevitPlugin.Plugin;
                if (plugin == null)
                {
                    message = Language.Language.GetLang("LANG_THE_GALTENIX_PLUGIN_APPLICATION_WAS_NOT_FOUND");
                    return Result.Failed;
                }

                // A refused or failed login reports Failed with no message.
                if (!plugin.Login(true))
                {
                    return Result.Failed;
                }
            }
            catch (Exception ex)
            {
                CommandErrorHandling.HandleException(ex, false);
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// galteNix wrapper for logout comman exposed to user
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class LogoutCommand : IExternalCommand
    {
        /// <summary>
        /// execute the command
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Plugin is not null-checked here, unlike in LoginCommand.
            var plugin = GaltenixRevitPlugin.Plugin;
            plugin.Logout();
            

            return Result.Succeeded;
        }
    }

    
}
