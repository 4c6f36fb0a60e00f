/*
 * Computes a room's net wall area: the side areas of its finish boundary, grouped by the host
 * element they lie on, minus the area of that host's openings that belong to this room. Opening
 * area is found by deleting the room's inserts inside a sub-transaction, regenerating, reading the
 * host's computed area again and rolling back. Reads must therefore run while a transaction is
 * open. As with gross area, the unit comes from the request or the area preference, and unplaced
 * or uncomputable rooms give zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Galtenix.UnitConversion;
using Infrastructure.Preferences;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    using Room = Autodesk.Revit.DB.Architecture.Room;

    public class RoomNetWallAreaDefinition : AbstractCustomAttributeDefinition
    {
        private readonly Document doc;
        private readonly IRevitUnitConverter revitUnitConverter;
        private readonly IPreferenceManager preferenceManager;

        public RoomNetWallAreaDefinition(Document doc, IRevitUnitConverter revitUnitConverter, IPreferenceManager preferenceManager)
            : base("GaltenixExtraAttribute.NET_ROOM_WALL_AREA", Language.Language.GetLang("LANG_NET_WALL_AREA"), Language.Language.GetLang("LANG_DIMENSIONS"), true)
        {
            this.doc = doc;
            this.revitUnitConverter = revitUnitConverter;
            this.preferenceManager = preferenceManager;
            LabelDescription = Language.Language.GetLang("LANG_NET_AREA_OF_ALL_THE_WALLS_IN_THE_ROOM_OPENING_AREAS_DOORS");
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var unitType = getValueAsRequestType.Take(request => request.RequestUnitType).Else(() => UnitTypes.NONE);

            if (unitType == UnitTypes.NONE)
            {
                unitType = preferenceManager.GetCurrentAreaUnitType();
            }

            var room = (Room)fromObject;

            // This avoids errors relacionados con Elements Unplaced
            if (room.Location == null)
            {
                return new ElementValue(0, unitType);
            }


            var bOp = new SpatialElementBoundaryOptions { SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish };
            var calculator = new SpatialElementGeometryCalculator(doc, bOp);

            SpatialElementGeometryResults results;
            try
            {
                results = calculator.CalculateSpatialElementGeometry(room);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return new ElementValue(0, unitType);
            }
            // Side areas are accumulated per host UniqueId, so each wall's openings are subtracted
            // once even when the wall contributes several sub-faces.
            var hostsList = new Dictionary<string, double>();
            foreach (Face fac in results.GetGeometry().Faces)
            {
                var subFaceList = results.GetBoundaryFaceInfo(fac);

                foreach (var subfac in subFaceList)
                {
                    if (subfac.SubfaceType != SubfaceType.Side)
                    {
                        continue;
                    }

                    var element = doc.GetElement(subfac.SpatialBoundaryElement.HostElementId);

                    // Boundary sources that are not host objects have no inserts to subtract and
                    // are skipped.
                    if (!(element is HostObject))
                    {
                        continue;
                    }

                    var hostObj = (HostObject)element;
                    var subArea = subfac.GetSubface().Area;

                    if (!hostsList.ContainsKey(hostObj.UniqueId))
                    {
                        hostsList.Add(hostObj.UniqueId, subArea);
                    }
                    else
                    {
                        hostsList[hostObj.UniqueId] += subArea;
                    }
                }
            }

            var wallsNetArea = 0.0;
            foreach (var uniqueId in hostsList.Keys)
            {
                var hostObj = (HostObject)doc.GetElement(uniqueId);
                var wallOpeningsArea = CalculateWallOpeningArea(hostObj, room);

                // Example: a wall with sub-faces of 10 and 5 square feet and 2 square feet of
                // openings in this room adds 13. Values stay in internal units until the single
                // conversion below.
                wallsNetArea += hostsList[uniqueId] - wallOpeningsArea;
            }
            return revitUnitConverter.ConvertValue(wallsNetArea, unitType);
        }

        /// <summary>
        /// Returns the area of this room's openings in the wall, in internal units, measured as the
        /// rise in the wall's computed area once those inserts are removed.
        /// </summary>
        private static double CalculateWallOpeningArea(HostObject wall, Room room)
        {
            var doc = wall.Document;
            // This value is read before any deletion, so the openings are still subtracted from
            // it.
            var wallNetArea = wall.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble();

            // A SubTransaction can only start inside an already open Transaction. The rollback
            // below undoes every deletion, so the model is left unchanged.
            var transaction = new SubTransaction(doc);
            transaction.Start();

            var insertIds = wall.FindInserts(true, true, true, true);
            foreach (var insertId in insertIds)
            {
                var insertElem = doc.GetElement(insertId);

                if (!(insertElem is FamilyInstance))
                {
                    continue;
                }

                var f = (FamilyInstance)insertElem;

                // Only inserts tied to this room are deleted, so openings serving other rooms on
                // the same wall stay subtracted.
                if (IsInRoom(room, f))
                {
                    doc.Delete(insertId);
                }
            }
            // Regeneration is needed so that HOST_AREA_COMPUTED reflects the deletions before it
            // is read again.
            doc.Regenerate();

            var wallGrossArea = wall.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble();

            transaction.RollBack();

            // Example: 95 square feet with the door present and 115 after deleting it gives 20
            // square feet of opening.
            var wallOpeningArea = wallGrossArea - wallNetArea;

            return wallOpeningArea;
        }

        /// <summary>
        /// An insert counts as in the room if its room, to-room or from-room for the room's phase
        /// is this room. The plain room check runs only when that phase is found.
        /// </summary>
        private static bool IsInRoom(Room room, FamilyInstance f)
        {
            var currentPhaseId =
                room.get_Parameter(BuiltInParameter.ROOM_PHASE_ID).AsElementId();

            var currentPhase = room.Document.Phases.Cast<Phase>().FirstOrDefault(phase => phase.Id == currentPhaseId);

            return (currentPhase != null && SameRoom(room, f, currentPhase)) || SameToRoom(room, f, currentPhase) || SameFromRoom(room, f, currentPhase);
        }

        private static bool SameRoom(Room room, FamilyInstance f, Phase currentPhase)
        {
            // Ignore wraps the lookup so that an InvalidOperationException does not escape, and
            // when there is no room to compare, Else gives false.
            return Ignore<Autodesk.Revit.Exceptions.InvalidOperationException>.Get(() => f.get_Room(currentPhase)).Take(fRoom => fRoom.Id == room.Id).Else(() => false);
        }

        private static bool SameToRoom(Room room, FamilyInstance f, Phase currentPhase)
        {
            return Ignore<Autodesk.Revit.Exceptions.InvalidOperationException>.Get(() => f.get_ToRoom(currentPhase)).Take(fToRoom => fToRoom.Id == room.Id).Else(() => false);
        }

        private static bool SameFromRoom(Room room, FamilyInstance f, Phase currentPhase)
        {
            return
                Ignore<Autodesk.Revit.Exceptions.InvalidOperationException>.Get(() => f.get_FromRoom(currentPhase)).Take(fFromRoom => fFromRoom.Id == room.Id).Else(
                    () => false);
        }
    }
}
