using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    ///     Wrapper class around ExternalCommandData.
    ///     This is a solution to the fact, that ExternalCommandData has no real inheritance.
    /// </summary>
    public class RevitExternalCommandData : IRevitCommandData
    {
        private readonly ExternalCommandData commandData;

        public RevitExternalCommandData(ExternalCommandData commandData)
        {
            this.commandData = commandData;
        }

        /// <summary>
        /// Throws when no document is active, instead of returning null.
        /// </summary>
        public Document Document
        {
            get
            {
                if (commandData.Application.ActiveUIDocument == null)
                    throw new GaltenixException("This operation could not be performed without an active document/view open.");
                return commandData.Application.ActiveUIDocument.Document;
            }
        }
    }
}
