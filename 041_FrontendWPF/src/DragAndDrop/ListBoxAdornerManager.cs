using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Documents;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Manages ListBoxAdorner, which is used when reordering a ListBox via Drag and Drop.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ListBoxAdornerManager
    {
        /// <summary>
        /// Keeps at most one visible insertion line for its layer and replaces it whenever the
        /// target element or the side changes.
        /// </summary>
        private readonly AdornerLayer adornerLayer;
        private ListBoxAdorner adorner;
        private bool shouldCreateNewAdorner;

        internal ListBoxAdornerManager(AdornerLayer layer)
        {
            adornerLayer = layer;
        }

        /// <summary>
        /// An unchanged element and side keep the current line, which avoids rebuilding it on every
        /// DragOver event.
        /// </summary>
        public void Update(UIElement adornedElement, bool isAboveElement)
        {
            // AdornedElement unchanged and IsAboveElement unchanged => no need to update adorner state!
            if (adorner != null &&
                !shouldCreateNewAdorner &&
                adorner.AdornedElement == adornedElement &&
                adorner.IsAboveElement == isAboveElement
            )
            {
                return;
            }

            // something has changed
            Clear();
            adorner = new ListBoxAdorner(adornedElement, adornerLayer) { IsAboveElement = isAboveElement };
            adorner.Update();
            // Resetting the flag here lets later calls with unchanged arguments take the early
            // return again.
            shouldCreateNewAdorner = false;
        }

        /// <summary>
        /// Hides the current line and forces the next Update to create a new one, even if the
        /// target is the same as before.
        /// </summary>
        public void Clear()
        {
            if (adorner != null)
            {
                adorner.Remove();
                shouldCreateNewAdorner = true;
            }
        }
    }
}
