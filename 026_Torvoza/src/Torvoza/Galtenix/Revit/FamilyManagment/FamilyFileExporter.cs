using System.IO;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.FamilyManagment
{
    /// <summary>
    /// Writes a model element into the file that is uploaded as an item's family file: a loadable
    /// family is saved as its own .rfa; a system family type or a material is copied into a project
    /// file (.rvt), the one given when it exists (the downloaded file, whose earlier types and
    /// materials are kept), else a new one.
    /// </summary>
    internal sealed class FamilyFileExporter
    {
        private readonly IRevitCommandData data;

        public FamilyFileExporter(IRevitCommandData data)
        {
            this.data = data;
        }

        /// <returns>False when the family can't be opened for editing.</returns>
        public bool ExportFamily(string fullFileName, Domain.Article article, Element element)
        {
            var symbol = element as FamilySymbol;
            if (symbol != null)
                return ExportLoadableFamily(fullFileName, symbol.Family);

            var exists = File.Exists(fullFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(fullFileName));
            var application = data.Document.Application;
            var target = exists ? application.OpenDocumentFile(fullFileName) : application.NewProjectDocument(UnitSystem.Metric);
            try
            {
                using (var transaction = new Transaction(target, "Export " + element.Name + " for " + article.NumberAndName))
                {
                    transaction.Start();
                    var material = element as Material;
                    if (material != null)
                        SystemFamilyUtils.CopyMaterial(data.Document, material, target);
                    else
                        SystemFamilyUtils.CopySystemFamily(data.Document, SystemFamilyUtils.AsSystemFamily(element), target);
                    transaction.Commit();
                }

                if (exists)
                    target.Save();
                else
                    target.SaveAs(fullFileName);
                return true;
            }
            finally
            {
                target.Close(false);
            }
        }

        private bool ExportLoadableFamily(string fullFileName, Family family)
        {
            if (!family.IsEditable)
                return false;

            var familyDocument = data.Document.EditFamily(family);
            try
            {
                familyDocument.SaveAs(fullFileName);
                return true;
            }
            finally
            {
                familyDocument.Close(false);
            }
        }
    }
}
