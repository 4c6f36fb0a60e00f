/*
 * Wraps a document passed in directly as IRevitCommandData, with no UI document or updater
 * involved.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal sealed class RevitIdlingCommandData : IRevitCommandData
    {
        public RevitIdlingCommandData(Document doc)
        {
            Document = doc;
        }

        public Document Document { get; }
    }
}
