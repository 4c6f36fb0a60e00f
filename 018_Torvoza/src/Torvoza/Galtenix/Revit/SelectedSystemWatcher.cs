/*
 * Watches the active Revit UI application through the action that CheckSystemSelection returns,
 * called with a UIApplication each time. The watcher tracks whether the active document is usable
 * and whether exactly one MEP system is selected. It raises FocusChanged or SelectionChanged only
 * when the state differs from the last call. DocumentState and SelectedSystemId carry that state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;

namespace Torvoza.Galtenix.Revit
{
    public class SelectedSystemWatcher
    {
        public SelectedSystemWatcher()
        {
            // Starts in the invalid-document state, so the first check that finds a usable project
            // document raises FocusChanged.
            DocumentState = new DocumentHasFocus(true);
        }

        private DocumentHasFocus DocumentState { get; set; }

        public Action<Autodesk.Revit.UI.UIApplication> CheckSystemSelection
        {
            get
            {
                // Each get returns a new delegate, but all of them read and update this instance's
                // state.
                return (ui) => {
                    var newState = new DocumentHasFocus(isInvalidDocument: IsInvalidDocument(ui));

                    if(DocumentState.IsInvalidDocument != newState.IsInvalidDocument)
                    {
                        DocumentState = newState;
                        PublishFocusChanged(DocumentState);
                    }

                    IEnumerable<Autodesk.Revit.DB.ElementId> systemIds;
                    if(!IsInvalidDocument(ui))
                    {
                        var ids = ui.ActiveUIDocument.Selection.GetElementIds();
                        var filter = new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.MEPSystem));
                        systemIds =
                            ids
                                .Where(id => filter.PassesFilter(ui.ActiveUIDocument.Document, id))
                                .ToList();
                    } else
                    {
                        systemIds = new List<Autodesk.Revit.DB.ElementId>();
                    }

                    // Zero or several selected systems clear the selection. Empty is published
                    // only when moving away from a selected system, so repeated empty checks stay
                    // silent.
                    if(systemIds.Count() != 1)
                    {
                        if(SelectedSystemId == Autodesk.Revit.DB.ElementId.InvalidElementId)
                            return;
                        SelectedSystemId = Autodesk.Revit.DB.ElementId.InvalidElementId;
                        PublishSelectionChanged(new SystemSelected(Integration.Components.Concepts.ModelledSystemId.Empty));
                        return;
                    }
                    if(systemIds.Any())
                        if(systemIds.First() != SelectedSystemId)
                        {
                            // Example: selecting a different single system publishes its UniqueId
                            // as a ModelledSystemId, while selecting the same system again
                            // publishes nothing.
                            SelectedSystemId = systemIds.First();

                            PublishSelectionChanged(new SystemSelected((Integration.Components.Concepts.ModelledSystemId)ui.ActiveUIDocument.Document.GetElement(SelectedSystemId).UniqueId));
                        }
                };
            }
        }

        public class DocumentHasFocus
        {
            public bool IsInvalidDocument { get; private set; }

            public DocumentHasFocus(bool isInvalidDocument)
            {
                IsInvalidDocument = isInvalidDocument;
            }
        }

        public event Action<DocumentHasFocus> FocusChanged;

        private void PublishFocusChanged(DocumentHasFocus state)
        {
            if(FocusChanged != null)
                FocusChanged(state);
        }

        public event Action<SystemSelected> SelectionChanged;

        private void PublishSelectionChanged(SystemSelected state)
        {
            if(SelectionChanged != null)
                SelectionChanged(state);
        }

        private Autodesk.Revit.DB.ElementId SelectedSystemId { get; set; }

        /// <summary>
        /// A document counts as invalid when there is no active UI document, it has no document, or
        /// it is a family document.
        /// </summary>
        public static bool IsInvalidDocument(Autodesk.Revit.UI.UIApplication ui)
        {
            return ui.ActiveUIDocument == null
                   || ui.ActiveUIDocument.Document == null
                   || ui.ActiveUIDocument.Document.IsFamilyDocument;
        }
    }
}
