/*
 * Drives an embedded model viewer form, whose objects are addressed by string identifiers. It
 * keeps two sets of objects: marked ones in strong orange and highlighted ones in a faint tint of
 * the same colour, with every other object in translucent grey. Reset repaints the whole model
 * from these sets. The set methods recolour only the affected objects, and the isolate flag limits
 * which objects are visible. Reset first runs when the viewer raises ViewerReady.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix;

namespace SYVARO.ExternalSystems.ViewModels
{
    public class IfcViewerNavigationHandler
    {
        public enum ViewPoints
        {
            Home,
            Perspective,
            Plan,
        }

        public enum HighlightMode
        {
            Mark,
            Highlight
        }

        private readonly EvrevelViewerForm viewer;
        /// <summary>
        /// Opaque orange for marked objects; lightColor is the same colour at alpha 51 of 255, and
        /// transparentColor is grey at that same alpha.
        /// </summary>
        private readonly System.Drawing.Color markColor = System.Drawing.Color.FromArgb(255, 241, 97, 38);
        private readonly System.Drawing.Color lightColor = System.Drawing.Color.FromArgb(51, 241, 97, 38);
        private readonly System.Drawing.Color transparentColor = System.Drawing.Color.FromArgb(51, 147, 149, 152);

        public IfcViewerNavigationHandler(EvrevelViewerForm viewer)
        {
            this.viewer = viewer;
            MarkedObjects = new List<string>();
        
            this.viewer.ViewerReady += ViewerOnViewerReady;
        }

        public List<string> MarkedObjects { get; private set; }
        private readonly List<string> highlightedObjects = new List<string>();

        public bool SpacesHidden { get; set; }
        public bool Isolate { get; set; }

        public void SetViewPoint(ViewPoints point)
        {
            viewer.SetViewPoint(point.ToString());
        }

        public void ZoomInTop()
        {
            viewer.LookAtObjectsFromTop(MarkedObjects);
        }

        public void ZoomIn()
        {
            viewer.LookAtObjects(MarkedObjects);
        }

        public void ZoomInClip()
        {
            if (MarkedObjects.Any())
                viewer.LookAtObjectClipTop(MarkedObjects.First(), System.Drawing.Color.Empty);
        }

        public void ZoomOut()
        {
            viewer.SetViewPoint("Home");
        }

        /// <summary>
        /// The order matters: everything is shown and greyed first, then marked objects are
        /// painted, and highlighted ones last. An object in both sets therefore ends up with the
        /// highlight colour.
        /// </summary>
        public void Reset()
        {
            viewer.ShowAllObjects();
            viewer.ResetAllBuildingColors();
            viewer.ColorAllObjects(transparentColor);
            viewer.ColorObjects(MarkedObjects, markColor, false);
            viewer.ColorObjects(highlightedObjects, lightColor, false);
        }

        /// <summary>
        /// Replaces the marked or highlighted set. The previous members go back to grey, the new
        /// ones take the mode's colour, and the stored list is rewritten in place. The input is
        /// copied first, so passing one of the stored lists is fine. With isolation on, only the
        /// marked objects remain visible, whichever mode was used.
        /// </summary>
        public void SetHighlightedObjects(IEnumerable<string> guids, HighlightMode mode)
        {
            var guidsList = guids.ToList();

            var objectsToBeUnhighlighted = mode == HighlightMode.Highlight ? highlightedObjects : MarkedObjects;

            viewer.ColorObjects(objectsToBeUnhighlighted, transparentColor, false);
            viewer.ColorObjects(guidsList, mode == HighlightMode.Highlight ? lightColor : markColor, false);
            
            objectsToBeUnhighlighted.Clear();
            objectsToBeUnhighlighted.AddRange(guidsList);

            if(Isolate)
                viewer.ShowOnlyObjects(MarkedObjects.ToArray());
        }

        /// <summary>
        /// Unlike SetHighlightedObjects, this leaves the stored sets unchanged and only recolours.
        /// A later Reset paints the stored sets again, and isolation here shows just the given
        /// objects.
        /// </summary>
        public void HighlightObjects(IEnumerable<string> guids, HighlightMode mode)
        {
            var objectsToBeUnhighlighted = mode == HighlightMode.Highlight ? highlightedObjects : MarkedObjects;
            var guidsList = guids.ToList();
            
            viewer.ColorObjects(objectsToBeUnhighlighted, transparentColor, false);
            viewer.ColorObjects(guidsList, mode == HighlightMode.Highlight ? lightColor : markColor, false);
            
            if(Isolate)
                viewer.ShowOnlyObjects(guidsList.ToArray());
        }

        /// <summary>
        /// The flag records the state before the toggle, so objects of the IfcSpace class are shown
        /// when they were hidden and hidden otherwise.
        /// </summary>
        public void ToggleShowSpaces()
        {
            if (SpacesHidden)
                viewer.ShowInstancesOfClasses(new[] { "IfcSpace" });
            else
                viewer.HideInstancesOfClasses(new[] { "IfcSpace" });

            SpacesHidden = !SpacesHidden;
        }

        /// <summary>
        /// Turning isolation on hides everything except the marked objects; turning it off shows
        /// all objects.
        /// </summary>
        public void ToggleIsolate()
        {
            Isolate = !Isolate;

            if (Isolate)
                viewer.ShowOnlyObjects(MarkedObjects.ToArray());
            else
                viewer.ShowAllObjects();
        }

        /// <summary>
        /// Runs once the viewer form has loaded, so navigation style and colours are applied only
        /// after the viewer can accept them.
        /// </summary>
        private void ViewerOnViewerReady()
        {
            viewer.NavigationStyle = EvrevelViewerForm.NavigationType.Foe;
            Reset();
        }
    }
}
