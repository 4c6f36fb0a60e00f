/*
 * Supplies a given Revit document as command data, returning the same document on every access.
 */
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitIdelingCommandData : IRevitCommandData
    {
        private readonly Document doc;

        public RevitIdelingCommandData(Document doc)
        {
            this.doc = doc;
        }

        public Document Document => doc;
    }
}
