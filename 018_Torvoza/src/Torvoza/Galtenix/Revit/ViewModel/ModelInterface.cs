/*
 * Static helpers that act on the Revit UI from element id strings: one selects a set of elements,
 * the other brings a single element into view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ModelInterface
    {
        public static void SelectElementsInModel(IEnumerable<string> elementIds, UIDocument activeDocument)
        {
            // Selection needs both the document and its Selection object, while zooming only
            // checks the document.
            if ((activeDocument == null || activeDocument.Selection == null))
            {
                throw new ArgumentException("The operation can't be performed if the active document is not in a valid state.", "activeDocument");
            }
            // Document.GetElement(string) resolves a UniqueId. Ids that resolve to nothing are
            // dropped, so an empty list can still reach SetSelectedElements.
            List<Element> list = (from elemId in elementIds
                select activeDocument.Document.GetElement(elemId)).IgnoreNulls().ToList() ;
            RevitUtils.SetSelectedElements(activeDocument, list);
        }

        public static void ZoomOnElementInModel(string elementId, UIDocument activeDocument)
        {
            if ((activeDocument == null))
            {
                throw new ArgumentException("The operation can't be performed if the active document is not in a valid state.", "activeDocument");
            }
            Element element = activeDocument.Document.GetElement(elementId);
            // An id that does not resolve leaves the view unchanged and raises no error.
            if ((element != null))
            {
                activeDocument.ShowElements(element);
            }
        }
    }
}
