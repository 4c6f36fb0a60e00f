/*
 * Copies a Revit document's path, title and linked flag into an object that holds no reference to
 * the Document. Objects are created only through Preserve, which refuses a linked document whose
 * PathName is empty or whitespace.
 */
using System;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class DocumentRead
    {
        private DocumentRead() { }

        public static DocumentRead Preserve(Document document, bool isLinked)
        {
            // Only linked documents need a path; for a main document a blank PathName is accepted
            // and copied as is.
            if (isLinked && String.IsNullOrWhiteSpace(document.PathName))
                throw new ArgumentException(
                    String.Format(Language.Language.GetLang("LANG_THE_PARAMETER_SHOULD_BE_SET_ON_ALL_LINKED_DOCUMENTS"),
                    "Document", "PathName"), "document");

            return new DocumentRead { PathName = document.PathName, Title = document.Title, IsLinkedDocument = isLinked };
        }
        public String PathName { get; private set; }
        public String Title { get; private set; }
        public Boolean IsLinkedDocument { get; private set; }
    }
}
