/*
 * Static helpers act on the open Revit view from element id strings: one replaces the selection,
 * the other shows a single element. Ids that resolve to no element are skipped rather than raising
 * an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public static class ModelInterface
    {
        public static void SelectElementsInModel(IEnumerable<string> elementIds, UIDocument activeDocument)
        {
            // Selection is checked as well because this method writes the selection; the zoom
            // helper below checks only the document.
            if (activeDocument == null || activeDocument.Selection == null)
                throw new ArgumentException("The operation can't be performed if the active document is not in a valid state.", nameof(activeDocument));

            // Ids that find no element give null and are dropped, so three ids with one deleted
            // element select two elements, and an empty input passes an empty list on.
            var elements = elementIds.Select(elemId =>
            {
                var e = activeDocument.Document.GetElement(elemId);
                return e;
            }).IgnoreNulls().ToList();

            RevitUtils.SetSelectedElements(activeDocument, elements);
        }

        public static void ZoomOnElementInModel(string elementId, UIDocument activeDocument)
        {
            if (activeDocument == null)
                throw new ArgumentException("The operation can't be performed if the active document is not in a valid state.", nameof(activeDocument));

            var e = activeDocument.Document.GetElement(elementId);
            // A missing element does nothing, with no error.
            if (e != null)
                activeDocument.ShowElements(e);
        }
    }
}
