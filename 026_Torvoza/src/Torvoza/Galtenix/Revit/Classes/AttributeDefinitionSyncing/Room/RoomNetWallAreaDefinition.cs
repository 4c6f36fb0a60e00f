/*
 * Computes a room's net wall area, read-only: the side boundary area minus the inserts that belong
 * to the room. Side subfaces of the room's finish-face solid are summed per host wall. For each
 * wall, the opening area is found by deleting the wall's family-instance inserts that belong to
 * the room inside a temporary transaction or sub-transaction, reading the wall's computed area
 * before and after, and then rolling back. The per-wall nets are added in internal units and
 * converted once at the end. Because of these temporary edits, the document must accept a
 * transaction or sub-transaction; writing throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Exceptions;
using Domain;
using Galtenix.UnitConversion;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using HostObject = Autodesk.Revit.DB.HostObject;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;
using static Languages.Language;

// ReSharper disable once CheckNamespace
namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    using Room = Autodesk.Revit.DB.Architecture.Room;

    public class RoomNetWallAreaDefinition : AbstractCustomAttributeDefinition, ITransactionalAttribute
    {
        private readonly IRevitUnitConverter revitUnitConverter;
        private readonly IUnitPreferences preferenceManager;

        public RoomNetWallAreaDefinition( IRevitUnitConverter revitUnitConverter, IUnitPreferences preferenceManager) 
            : base("GaltenixExtraAttribute.NET_ROOM_WALL_AREA", GetLang("LANG_NET_WALL_AREA"), GetLang("LANG_DIMENSIONS"),true)
        {
            this.revitUnitConverter = revitUnitConverter;
            this.preferenceManager = preferenceManager;
            LabelDescription = GetLang("LANG_NET_AREA_OF_ALL_THE_WALLS_IN_THE_ROOM_OPENING_AREAS_DOORS");
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            throw new System.NotSupportedException();
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // A request without a unit, or with UnitTypes.Undefined, falls back to the user's current
            // area unit.
            UnitTypes unitType = getValueAsRequestType.Take(request => request.RequestUnitType).Else(() => UnitTypes.Undefined);

            if (unitType == UnitTypes.Undefined)
            {
                unitType = preferenceManager.GetCurrentAreaUnitType();
            }

            // Direct cast, so a non-Room throws InvalidCastException; unplaced rooms and
            // calculator ArgumentExceptions give zero.
            Room room = (Room) fromObject;
            var doc = room.Document;
            
            if (room.Location == null)
            {
                return new ElementValue(0, unitType);
            }

		    SpatialElementBoundaryOptions sbo = new SpatialElementBoundaryOptions();
            sbo.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;

            SpatialElementGeometryCalculator calculator = new SpatialElementGeometryCalculator(doc, sbo);

            SpatialElementGeometryResults geomResults;
            try
            {
                geomResults = calculator.CalculateSpatialElementGeometry(room);
            }
            catch (ArgumentException)
            {
                return new ElementValue(0, unitType);
            }

            // Keyed by wall UniqueId, so a wall reached through several subfaces accumulates; for
            // example, subfaces of 8 and 4 on one wall store 12.
            var roomArea = new Dictionary<string, double>();
            
            foreach (Face boundaryFace in geomResults.GetGeometry().Faces) 
            {
                IList<SpatialElementBoundarySubface> subfaces = geomResults.GetBoundaryFaceInfo(boundaryFace);
                foreach (var subface in subfaces)
                {
                    if (subface.SubfaceType == SubfaceType.Side)
                    {
                        // Side faces whose host element is not a HostObject are skipped and add
                        // nothing to the net area.
                        var wall = doc.GetElement(subface.SpatialBoundaryElement.HostElementId) as HostObject;

                        if (wall == null)
                        {
                            continue;
                        }

                        double area = subface.GetSubface().Area;
                        if (!roomArea.ContainsKey(wall.UniqueId))
                        {
                            roomArea.Add(wall.UniqueId, area);
                        }
                        else
                        {
                            roomArea[wall.UniqueId] += area;
                        }
                    }
                }
            }

            double nWallArea = 0.0;

            foreach (var key in roomArea.Keys)
            {
                // GetElement accepts the UniqueId key, and the cast holds because only HostObjects
                // were stored.
                HostObject wall = (HostObject)doc.GetElement(key);
                var openeningArea = CalculateWallOpeningArea(wall, room);
                // Worked example: a wall contributing 21 to the room, whose computed area rises
                // from 20 to 22 when the room's door is deleted, adds 21 - 2 = 19.
                nWallArea += roomArea[key] - openeningArea;
            }

            // Conversion happens once, on the summed internal value, not per subface.
            return revitUnitConverter.ConvertValue(nWallArea, unitType);
        }

        /// <summary>
        /// Returns the area that the room's inserts cut from the whole wall, as the computed area
        /// without those inserts minus the current computed area; it is zero when no temporary edit
        /// could be made.
        /// </summary>
        private static double CalculateWallOpeningArea(HostObject wall, Room room)
        {
            var doc = wall.Document;

            // Get current wall area
            var wallArea = wall.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble();

            // Must run inside a temporary transaction. It asks FindInserts for every kind of
            // insert, leaves results that are not FamilyInstance in place, and deletes only those
            // that IsInRoom links to this room, so inserts serving other rooms stay.
            Func<double> areaWithoutInserts = () =>
            {
                // find all the hostings.
                foreach (var insertId in wall.FindInserts(true, true, true, true))
                {
                    // Check if it hosts a window or a door.
                    if (!(doc.GetElement(insertId) is FamilyInstance f))
                        continue;

                    // If it's in the room.
                    if (IsInRoom(room, f))
                    {
                        // Delete windows & doors
                        doc.Delete(insertId);
                    }
                }

                // Regeneration is needed so that HOST_AREA_COMPUTED reflects the deletions before
                // it is read.
                doc.Regenerate();

                // Get the area of the wall without the openings.
                return wall.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble();
            };

            // Holds the wall area without the room's inserts; if neither temporary edit runs, it
            // is set to wallArea, so the difference below is zero.
            double openingArea;
            // A full transaction works only when none is open. Otherwise a sub-transaction inside
            // the caller's transaction is used. If both fail, no opening area is counted.
            if (!TryExecuteInTempTransaction(areaWithoutInserts, doc, out openingArea)) 
            {
                if (!TryExecuteInTempSubTransaction(areaWithoutInserts, doc, out openingArea))
                    openingArea = wallArea;
            }

            // The difference is the area of the openings.
            return openingArea - wallArea;
        }

        /// <summary>
        /// Runs func and always rolls back. res stays default and false is returned if the
        /// sub-transaction cannot start or throws InvalidOperationException.
        /// </summary>
        private static bool TryExecuteInTempSubTransaction<T>(Func<T> func, Document doc, out T res)
        {
            res = default;
            try
            {
                using (var tr = new SubTransaction(doc))
                {
                    // If the sub-transaction does not reach Started, the using block disposes it
                    // and false is returned.
                    if (tr.Start() == TransactionStatus.Started)
                    {
                        // Modify and regenerate
                        res = func.Invoke();

                        // Rollback
                        tr.RollBack();
                        return true;
                    }
                }
                
            }
            catch (InvalidOperationException) {}

            return false;
        }

        private static bool TryExecuteInTempTransaction<T>(Func<T> func, Document doc, out T res)
        {
            res = default;
            // IsModifiable means a transaction is already open, and a new Transaction cannot start
            // then, so the caller falls back to the sub-transaction path.
            if (doc.IsModifiable)
            {
                return false;
            }
            
            try
            {

                using (var tr = new Transaction(doc))
                {
                    // The rollback undoes the deletions, so the document is left as it was and
                    // only the measured value comes out.
                    if (tr.Start("Temporary transaction") == TransactionStatus.Started)
                    {
                        // Modify and regenerate
                        res = func.Invoke();

                        // Rollback
                        tr.RollBack();

                        return true;
                    }
                }
            }
            catch (InvalidOperationException) {}

            // Reached when Start does not return Started or when an InvalidOperationException is
            // thrown; res stays default.
            return false;
        }

        private static bool IsInRoom(Room room, FamilyInstance f)
        {
            // Get Current Phase
            var currentPhaseId = room.get_Parameter(BuiltInParameter.ROOM_PHASE).AsElementId();
            // The phase is found by matching the room's ROOM_PHASE id against the document's
            // phases; if nothing matches, it stays null.
            var currentPhase = room.Document.Phases.Cast<Phase>().FirstOrDefault(phase=> phase.Id == currentPhaseId);

            // An insert counts when its room, to-room or from-room in that phase is this room. The
            // room check runs only when a phase was found, and the checks stop at the first match.
            return (currentPhase != null && SameRoom(room, f, currentPhase)) || SameToRoom(room, f, currentPhase) ||
                   SameFromRoom(room, f, currentPhase);
        }

        private static bool SameRoom(Room room, FamilyInstance f, Phase currentPhase)
        {
            // Matching is by element id; Else supplies false when Get yields no room.
            return Ignore<InvalidOperationException>.Get(() => f.get_Room(currentPhase))
                .Take(fRoom=> fRoom.Id == room.Id)
                .Else(() => false);
        }

        private static bool SameToRoom(Room room, FamilyInstance f, Phase currentPhase)
        {
            // The to-room and from-room checks cover inserts that face two rooms, so such an
            // insert is counted for each of them.
            return Ignore<InvalidOperationException>.Get(() => f.get_ToRoom(currentPhase))
                .Take(fToRoom => fToRoom.Id == room.Id)
                .Else(() => false);
        }
        private static bool SameFromRoom(Room room, FamilyInstance f, Phase currentPhase)
        {
            return Ignore<InvalidOperationException>.Get(() => f.get_FromRoom(currentPhase))
                .Take(fFromRoom => fFromRoom.Id == room.Id)
                .Else(() => false);
        }
    }
}
