/*
 * Groups one Revit element type with its placed instances and the document they come from.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class RevitEquipmentListEntry
    {
        public ElementType Type { get; set; }
        public IEnumerable<Element> Instances { get; set; }
        public Document Document { get; set; }
    }
}
