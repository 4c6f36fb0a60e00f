/*
 * Offers three ways to supply the Revit document behind IRevitCommandData: from an external
 * command's active UI document, from an updater's data, or from a document given directly. The
 * first two look the document up on every read of Document and throw when none is available. The
 * third returns whatever was stored at construction.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using Autodesk.Revit.DB;

    public class RevitExternalCommandData : IRevitCommandData
    {
        private readonly global::Autodesk.Revit.UI.ExternalCommandData commandData;

        public RevitExternalCommandData(global::Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            this.commandData = commandData;
        }

        public Document Document
        {
            get
            {
                // When no document or view is active, this throws GaltenixException instead of
                // dereferencing a null UI document.
                if (this.commandData.Application.ActiveUIDocument == null)
                {
                    throw new GaltenixException("This operation could not be performed without an active document/view open.");
                }

                return this.commandData.Application.ActiveUIDocument.Document;
            }
        }
    }

    public class RevitUpdateCommandData : IRevitCommandData
    {
        private readonly UpdaterData updaterData;

        public RevitUpdateCommandData(UpdaterData updaterData)
        {
            this.updaterData = updaterData;
        }

        public Document Document
        {
            get
            {
                var doc = this.updaterData.GetDocument();
                // A null document from the updater raises an ApplicationException rather than
                // being returned.
                if (doc == null)
                {
                    throw new System.ApplicationException("The current document is NULL. The issue will be reported.");
                }

                return doc;
            }
        }
    }

    public class RevitIdelingCommandData : IRevitCommandData
    {
        private readonly Document doc;

        /// <summary>
        /// Neither the constructor nor the getter checks the document, so a null passed in here
        /// reaches callers unchanged.
        /// </summary>
        public RevitIdelingCommandData(Document doc)
        {
            this.doc = doc;
        }

        public Document Document
        {
            get
            {
                return this.doc;
            }
        }
    }
}
