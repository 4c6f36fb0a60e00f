/*
 * Holds a document's path, title and linked flag, set once by the constructor and read-only to
 * callers afterwards.
 */
namespace AddIns
{
    public class Document
    {
        public Document(string pathName, bool isLinkedDocument, string title)
        {
            PathName = pathName;
            IsLinkedDocument = isLinkedDocument;
            Title = title;
        }

        public string PathName { get; private set; }
        public string Title { get; private set; }
        public bool IsLinkedDocument { get; private set; }
    }
}
