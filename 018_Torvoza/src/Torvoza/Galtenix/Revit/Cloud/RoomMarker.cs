/*
 * Places two marker instances at opposite corners of each room's bounding box. PlaceMarkers adds
 * corner1 and corner2 text parameters to the Generic Model category, then finds or loads the
 * RoomCentre family and activates its first type. For every room with a location and a bounding
 * box, it puts one marker at the box minimum tagged in corner1 and one at the maximum tagged in
 * corner2, both holding the masked room UniqueId. It changes the document, so it needs an open
 * transaction.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Cloud
{
    public class RoomMarker
    {
        private readonly Document document;
        private readonly ValueMasker valueMasker;

        public RoomMarker(Document document)
        {
            this.document = document;
            valueMasker = new ValueMasker();
        }

        public void PlaceMarkers()
        {
            CreateSharedParameters();

            var markerSymbol = LoadMarkerSymbol();

            var rooms = new FilteredElementCollector(document).WherePasses(new RoomFilter()).ToElements()
                .Where(e => e.Location != null)
                .Cast<SpatialElement>()
                .ToList();

            // get_BoundingBox(null) asks for the model-space box, and rooms without one are
            // skipped, so the null checks in PlaceMarkersForRoom are not hit from this path.
            var roomsWithBB =
                rooms.Select(room => new {room, BB = room.get_BoundingBox(null)}).Where(x => x.BB != null).ToList();

            foreach (var info in roomsWithBB)
            {
                PlaceMarkersForRoom(info.room, info.BB, markerSymbol);
            }
        }

        private void CreateSharedParameters()
        {
            var commandData = new RevitIdelingCommandData(document);
            var genericModelElement = commandData.Document.Settings.Categories[BuiltInCategory.OST_GenericModel];
            // create shared parameters on generic model
            RevitUtils.CreateInstanceSharedParameters(new[]
            {
                new RevitUtils.SharedParameterInfo() {name = "corner1", type = ParameterType.Text},
                new RevitUtils.SharedParameterInfo() {name = "corner2", type = ParameterType.Text},
            }, genericModelElement, commandData.Document);
        }

        private void PlaceMarkersForRoom(Element room, BoundingBoxXYZ boundingBox, FamilySymbol markerSymbol)
        {
            if (room == null)
            {
                throw new ArgumentNullException("room");
            }

            if (boundingBox == null)
            {
                throw new ArgumentNullException("boundingBox");
            }

            if (markerSymbol == null)
            {
                throw new ArgumentNullException("markerSymbol");
            }

            // Markers take the room's phase, but only where the instance allows its phase to be
            // changed.
            var phaseId = room.get_Parameter(BuiltInParameter.ROOM_PHASE).AsElementId();
            // A room with UniqueId "abc" is tagged as "galtenix#abc#galtenix"; both markers carry
            // the same value and differ only in which parameter holds it.
            var roomId = valueMasker.Mask(room.UniqueId);

            var marker = document.Create.NewFamilyInstance(boundingBox.Min, markerSymbol, StructuralType.UnknownFraming);
            if (marker.ArePhasesModifiable())
            {
                marker.CreatedPhaseId = phaseId;
            }

            marker.GetParameter("corner1").Set(roomId);

            var marker2 = document.Create.NewFamilyInstance(boundingBox.Max, markerSymbol, StructuralType.UnknownFraming);
            if (marker2.ArePhasesModifiable())
            {
                marker2.CreatedPhaseId = phaseId;
            }

            marker2.GetParameter("corner2").Set(roomId);
        }

        private FamilySymbol LoadMarkerSymbol()
        {
            var existingFamilies = new FilteredElementCollector(document).OfClass(typeof (Family));

            var family = existingFamilies.Where(x => x.Name == "RoomCentre").OfType<Family>().FirstOrDefault();
            // The family is looked up by name first, so an already loaded RoomCentre is reused;
            // otherwise it is loaded from the marker file, and a failed load throws
            // FamilyLoadException.
            if (family == null && !document.LoadFamily(GetMarkerFile(), out family))
            {
                throw new FamilyLoadException() {FamilyName = "RoomCentre"};
            }

            // The first type of the family is used, and First throws if the family has none.
            var symbol = RevitCompatUtils.GetFamilySymbols(family, document).First();

            if (!symbol.IsActive)
            {
                symbol.Activate();
            }

            return symbol;
        }

        private static string GetMarkerFile()
        {
            string result = string.Format("{0}galtenix-RoomMarker.rfa", Path.GetTempPath());

            // The file is written only when missing, so later runs reuse the file already in the
            // temp folder.
            if (!File.Exists(result))
            {
                File.WriteAllBytes(result, Resources.RoomMarker);
            }

            return result;
        }
    }

    class FamilyLoadException : Exception
    {
        public string FamilyName { get; set; }

    }
}
