/*
 * Adapts Revit's ExternalCommandData to IRevitCommandData, reading the active UI document on each
 * access rather than storing it. Document throws a GaltenixException when no document or view is
 * active. ActiveUIDocument instead returns that null unchanged, so its callers must check for null
 * themselves.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.Infrastructure;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal sealed class RevitExternalCommandData : IRevitCommandData
    {
        private readonly ExternalCommandData commandData;

        public RevitExternalCommandData(ExternalCommandData commandData)
        {
            this.commandData = commandData;
        }

        public Document Document
        {
            get
            {
                var uiDocument = this.commandData.Application.ActiveUIDocument;
                if (uiDocument == null)
                    throw new GaltenixException("This operation could not be performed without an active document/view open.");

                return uiDocument.Document;
            }
        }

        public UIDocument ActiveUIDocument
        {
            get { return this.commandData.Application.ActiveUIDocument; }
        }
    }
}
