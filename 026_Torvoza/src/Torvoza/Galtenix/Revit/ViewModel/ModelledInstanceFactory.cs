/*
 * Converts a placed Revit element into a ModelledInstance holding its unique id, its type as a
 * ModelledItem and its document. The document is flagged whenever its path differs from
 * mainPathName. A null or typeless element gives an error result, while conversion failures inside
 * throw ApplicationException.
 */
using System;
using AddIns;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public static class ModelledInstanceFactory
    {
        public static Result<ModelledInstance> Create(Element instance, string mainPathName)
        {
            if (instance == null)
                return Result<ModelledInstance>.Error("instance is not a valid argument");

            var type = instance.GetElementType();
            if (type != null)
            {
                var t = ModelledItemFactory.Create(type, mainPathName).IfNotOK(error => { throw new ApplicationException(error); });
                // The comparison is ordinal and case-sensitive, so paths that differ only in
                // letter case count as different documents.
                var d = DocumentFactory.Create(instance.Document, !string.Equals(instance.Document.PathName, mainPathName)).IfNotOK(error => { throw new ApplicationException(error); });
                return Result.OK(new ModelledInstance(instance.UniqueId, t, d));
            }
            // Reached when the element has no type, for example an element that GetElementType
            // resolves to null.
            return Result<ModelledInstance>.Error("Unable to create model instance for " + instance.Name);
        }
    }
}
