/*
 * Looks up a view in one document by exact name.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    using View = Autodesk.Revit.DB.View;
    public class GetViewByName : IGetViewByName
    {
        private readonly Document currentDocument;

        public GetViewByName(Document currentDocument)
        {
            this.currentDocument = currentDocument;
        }
        
        public Maybe<View> TryGetViewByName(string name)
        {
            var collection = new FilteredElementCollector(currentDocument).OfClass(typeof(View));

            // Scans every view element and returns the first match, or nothing when none matches.
            // string.Equals is ordinal and case-sensitive, so "Top" and "top" differ.
            return collection.OfType<View>().FirstOrNothing(x => string.Equals(x.Name, name));
        }
    }
}
