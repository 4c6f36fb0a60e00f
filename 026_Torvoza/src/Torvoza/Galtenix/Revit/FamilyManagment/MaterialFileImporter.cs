/*
 * Copies the material that matches an article from a stored file into the active model. The file
 * is opened as a separate document, the model provider picks the single linked material, and
 * MaterialManager copies it into data.Document. The source document is closed without saving,
 * whether or not the import succeeds.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.FamilyManagment.Materials;

namespace Torvoza.Galtenix.Revit.FamilyManagment
{
    /// <summary>Imports material into the currently active model</summary>
    internal sealed class MaterialFileImporter
    {
        private readonly IRevitCommandData data;
        private readonly IObserver<string> observer;
        private readonly IModelProvider modelProvider;

        public MaterialFileImporter(IModelProvider modelProvider, IRevitCommandData data, IObserver<string> observer ) 
        {
            this.data = data;
            this.observer = observer;
            this.modelProvider = modelProvider;
        }

        public Result<Material> Import(string fileName, Domain.Article article) 
        {
            // Declared outside the try so the finally block can close whatever was opened, and can
            // skip closing when opening threw.
            Document sourceDoc = null;
            try 
            {
                sourceDoc = data.Document.Application.OpenDocumentFile(fileName);

                var sourceMaterial = modelProvider.GetLinked(article, sourceDoc) as Material;
                // Either no single match or a matched element that is not a Material returns an
                // error result rather than throwing.
                if (sourceMaterial == null)
                { 
                    return Result<Material>.Error("No matching material for article: " + article.NumberAndName);
                }

                var materialManager = new MaterialManager(data.Document, observer);
                var materials = materialManager.ImportMaterials(sourceDoc, new[] { sourceMaterial });
                var material = materials.First();
                
                return Result.OK(material);
            } 
            finally 
            {
                sourceDoc?.Close(false);
            }
        }
    }
}
