using System;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.FamilyManagment
{
    /// <summary>Imports an item's system family type from its project file (.rvt) into the active model.</summary>
    internal sealed class SystemFamilyImporter
    {
        private readonly IModelProvider modelProvider;
        private readonly IRevitCommandData data;
        private readonly IObserver<string> observer;

        public SystemFamilyImporter(IModelProvider modelProvider, IRevitCommandData data, IObserver<string> observer)
        {
            this.modelProvider = modelProvider;
            this.data = data;
            this.observer = observer;
        }

        /// <summary>
        /// Opens the file as a separate document, finds the type linked to the item there and copies
        /// it into the active model (a type of the same name already there is kept and given back).
        /// </summary>
        public Result<ElementType> Import(string fileName, Domain.Article article)
        {
            Document sourceDoc = null;
            try
            {
                sourceDoc = data.Document.Application.OpenDocumentFile(fileName);

                var sourceType = SystemFamilyUtils.AsSystemFamily(modelProvider.GetLinked(article, sourceDoc));
                if (sourceType == null)
                    return Result<ElementType>.Error("No matching system family type for article: " + article.NumberAndName);

                observer.OnNext("Copying system family type '" + sourceType.Name + "'");
                var copiedId = SystemFamilyUtils.CopySystemFamily(sourceDoc, sourceType, data.Document);
                return Result.OK((ElementType)data.Document.GetElement(copiedId));
            }
            finally
            {
                sourceDoc?.Close(false);
            }
        }
    }
}
