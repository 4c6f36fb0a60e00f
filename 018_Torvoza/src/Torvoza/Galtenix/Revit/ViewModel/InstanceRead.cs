/*
 * Captures a Revit element as its UniqueId plus copies of its element type and owning document. A
 * document counts as linked when its PathName is not ordinally equal to mainPathName.
 */
using System;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class InstanceRead
    {
        private InstanceRead() { }
        public static InstanceRead Preserve(Element instance, string mainPathName)
        {
            return new InstanceRead
            {
                UniqueId = instance.UniqueId,
                Type = TypeRead.Preserve(instance.GetElementType(), mainPathName),
                InDocument = DocumentRead.Preserve(instance.Document, !String.Equals(instance.Document.PathName, mainPathName))
            };
        }
        public String UniqueId { get; set; }
        public TypeRead Type { get; set; }
        public DocumentRead InDocument { get; set; }
    }
}
