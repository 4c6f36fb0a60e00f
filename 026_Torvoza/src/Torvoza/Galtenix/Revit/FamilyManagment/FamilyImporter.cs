using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.FamilyManagment
{
    /// <summary>
    /// Loads a family file (.rfa) into the active model and gives the family type to link to the
    /// item. A family already in the model (by the file's name, which is the family name it was
    /// stored under) is not loaded again.
    /// </summary>
    internal sealed class FamilyImporter
    {
        private readonly IRevitCommandData data;
        private readonly IObserver<string> observer;

        public FamilyImporter(IRevitCommandData data, IObserver<string> observer)
        {
            this.data = data;
            this.observer = observer;
        }

        /// <returns>The family's first type, active; null when the family is neither loaded nor found.</returns>
        public FamilySymbol Import(string fileName, Domain.Article article)
        {
            var document = data.Document;
            Family family;
            if (document.LoadFamily(fileName, out family))
            {
                observer.OnNext("Loaded family " + family.Name + " for " + article.NumberAndName);
            }
            else
            {
                var familyName = Path.GetFileNameWithoutExtension(fileName);
                family = new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == familyName);
                if (family == null)
                {
                    observer.OnNext("Could not load family " + familyName + " for " + article.NumberAndName);
                    return null;
                }
                observer.OnNext("Family " + familyName + " is already in the model");
            }

            var symbol = family.GetFamilySymbolIds().Select(document.GetElement).OfType<FamilySymbol>().FirstOrDefault();
            if (symbol != null && !symbol.IsActive)
                symbol.Activate();
            return symbol;
        }
    }
}
