/*
 * Captures a Revit element type as its UniqueId and its document, marked linked by the same
 * ordinal PathName comparison with mainPathName.
 */
using System;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class TypeRead
    {
        /// <summary>
        /// Private by default, so instances come only from Preserve.
        /// </summary>
        TypeRead() { }
        public static TypeRead Preserve(ElementType type, string mainPathName)
        {
            return new TypeRead
            {
                UniqueId = type.UniqueId,
                InDocument = DocumentRead.Preserve(type.Document, !String.Equals(type.Document.PathName, mainPathName))
            };
        }
        public String UniqueId { get; set; }
        public DocumentRead InDocument { get; set; }
    }
}
