/*
 * Wraps a Revit document as the add-in's Document in a successful Result, carrying its path, title
 * and linked flag.
 */
using AddIns;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using System;
using Result = Infrastructure.Syntax.Result;
using Document = AddIns.Document;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public static class DocumentFactory
    {
        public static Result<Document> Create(Autodesk.Revit.DB.Document document, bool isLinked)
        {
            // Only linked documents must have a path; a main document that is not yet saved may
            // pass an empty or blank PathName.
            if (isLinked && string.IsNullOrWhiteSpace(document.PathName)) throw new
              ArgumentException(string.Format("The {0}.{1} parameter should be set on all linked documents, but can be empty on the main document.", "Document", "PathName"), "document");

            return Result.OK(new Document(document.PathName, isLinked, document.Title));
        }
    }
}
