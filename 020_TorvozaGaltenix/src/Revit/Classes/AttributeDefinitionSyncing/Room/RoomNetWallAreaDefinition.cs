/*
 * Computes a room's net wall area: side boundary subfaces at finish location are summed per host
 * element, and each host's opening area for this room is subtracted. Opening area is measured by
 * deleting the room's inserts in a temporary Transaction, or in a SubTransaction when the document
 * is already modifiable, then regenerating, reading the host's computed area and rolling back.
 * Inserts count for the room when its room, to-room or from-room in the room's phase is this room.
 * A missing location or a geometry ArgumentException gives 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Exceptions;
using Galtenix.UnitConversion;
using Domain;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    public class RoomNetWallAreaDefinition : AbstractCustomAttributeDefinition, ITransactionalAttribute
    {
        private readonly IRevitUnitConverter revitUnitConverter;
        private readonly IUnitPreferences preferenceManager;

        public RoomNetWallAreaDefinition(IRevitUnitConverter revitUnitConverter, IUnitPreferences preferenceManager)
                : base("GaltenixExtraAttribute.NET_ROOM_WALL_AREA", Language.Language.GetLang("LANG_NET_WALL_AREA"), Language.Language.GetLang("LANG_DIMENSIONS"), true)
        {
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
            var room = (Autodesk.Revit.DB.Architecture.Room) fromObject;
            var doc = room.Document;

            if (room.Location == null)
            {
                return new ElementValue(0, unitType);
            }
            var options = new SpatialElementBoundaryOptions
                {
                    SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish
                };

            var calculator = new SpatialElementGeometryCalculator(doc, options);

            SpatialElementGeometryResults geometryResults;
            try
            {
                geometryResults = calculator.CalculateSpatialElementGeometry(room);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return new ElementValue(0, unitType);
            }

            // Keyed by the host's UniqueId so several subfaces of one wall add into a single entry
            // and its openings are subtracted only once.
            var dictionary = new Dictionary<string, double>();

            foreach (Face face in geometryResults.GetGeometry().Faces)
            {
                var calculationResults = geometryResults.GetBoundaryFaceInfo(face);

                foreach (var calculationResult in calculationResults)
                {
                    if (calculationResult.SubfaceType != SubfaceType.Side)
                    {
                        continue;
                    }

                    // Subfaces whose boundary host is not a HostObject are left out of the net
                    // area entirely.
                    var element = doc.GetElement(calculationResult.SpatialBoundaryElement.HostElementId);
                    var hostObject = element as HostObject;
                    if (hostObject == null)
                    {
                        continue;
                    }
                    var area = calculationResult.GetSubface().Area;
                    if (!dictionary.ContainsKey(hostObject.UniqueId))
                    {
                        dictionary.Add(hostObject.UniqueId, area);
                    }
                    else
                    {
                        dictionary[hostObject.UniqueId] += area;
                    }
                }
            }

            double totalArea = 0;

            foreach (var elId in dictionary.Keys)
            {
                // The UniqueId key resolves back to the same host through GetElement's string
                // overload.
                var hostObject = (HostObject) doc.GetElement(elId);
                var openings = CalculateWallOpeningArea(hostObject, room);
                // Openings is area after deletion minus area before. Example: a host computed at
                // 20 that reads 22 once this room's door is gone gives 2, so a 15 room-side face
                // contributes 13.
                totalArea += dictionary[elId] - openings;
            }
            // Unlike the gross version, areas are summed in Revit's internal units and converted
            // once here.
            return revitUnitConverter.ConvertValue(totalArea, unitType);
        }

        /// <summary>
        /// Calculates areas constituted by all the inserts in wall.
        /// </summary>
        private static double CalculateWallOpeningArea(Autodesk.Revit.DB.HostObject wall, Autodesk.Revit.DB.Architecture.Room room)
        {
            var doc = wall.Document;

            // Read before any deletion; it is the baseline every measured area is compared
            // against.
            double wallArea = wall.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble();
            double totalArea;
            
            // A full Transaction is tried first; it refuses when the document is already
            // modifiable, and the SubTransaction attempt then runs inside the open transaction.
            if (!TryExecuteInTempTransaction(() =>
            {
                foreach (ElementId id in wall.FindInserts(true, true, true, true))
                {
                    var f = doc.GetElement(id) as FamilyInstance;
                    if (f != null && IsInRoom(room, f))
                    {
                        // Only inserts attributed to this room are removed, so openings facing
                        // other rooms do not reduce this room's area.
                        doc.Delete(id);
                    }
                }
                // Regenerate makes HOST_AREA_COMPUTED reflect the deletions before it is read.
                doc.Regenerate();
                return wall.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble();
            }, doc, out totalArea))
            {
                if (!TryExecuteInTempSubTransaction(() =>
                {
                    foreach (ElementId id in wall.FindInserts(true, true, true, true))
                    {
                        var f = doc.GetElement(id) as FamilyInstance;
                        if (f != null && IsInRoom(room, f))
                        {
                            doc.Delete(id);
                        }
                    }
                    doc.Regenerate();
                    return wall.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).AsDouble();
                }, doc, out totalArea))
                {
                    // If neither attempt succeeds the opening area becomes 0, leaving the gross
                    // face area for this host.
                    totalArea = wallArea;
                }
            }

            return totalArea - wallArea;
        }

        /// <summary>
        /// Runs func in a SubTransaction that is always rolled back; false when it does not start
        /// or Revit throws InvalidOperationException, while other exceptions from func propagate.
        /// </summary>
        private static bool TryExecuteInTempSubTransaction<T>(Func<T> func, Document doc, out T res)
        {
            res = default(T);
            try
            {
                using (var transaction = new SubTransaction(doc))
                {
                    if (transaction.Start() == TransactionStatus.Started)
                    {
                        res = func.Invoke();
                        transaction.RollBack();
                        return true;
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
            }
            return false;
        }

        private static bool TryExecuteInTempTransaction<T>(Func<T> func, Document doc, out T res)
        {
            res = default(T);
            
            // An already modifiable document means a transaction is open, so this defers to the
            // subtransaction path.
            if (doc.IsModifiable)
            {
                return false;
            }

            try
            {
                using (var transaction = new Transaction(doc))
                {
                    if (transaction.Start("Temporary transaction") == TransactionStatus.Started)
                    {
                        res = func.Invoke();
                        // Rolling back discards the deletions, so the measurement leaves the model
                        // as it was.
                        transaction.RollBack();
                        return true;
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
            }

            return false;
        }

        private static bool IsInRoom(Autodesk.Revit.DB.Architecture.Room room, FamilyInstance f)
        {
            // The room's own phase is the phase in which the insert's rooms are looked up.
            var currentPhaseId = room.get_Parameter(BuiltInParameter.ROOM_PHASE_ID).AsElementId();
            var currentPhase = room.Document.Phases.Cast<Phase>().FirstOrDefault(phase => phase.Id == currentPhaseId);

            // SameRoom runs only when the phase was found; the to-room and from-room checks run
            // even when it is null.
            return (currentPhase != null && SameRoom(room, f, currentPhase)) || SameToRoom(room, f, currentPhase) || SameFromRoom(room, f, currentPhase);
        }

        private static bool SameRoom(Autodesk.Revit.DB.Architecture.Room room, FamilyInstance f, Phase currentPhase)
        {
            // A lookup that throws InvalidOperationException becomes false through Else instead of
            // aborting the area calculation.
            return Ignore<Autodesk.Revit.Exceptions.InvalidOperationException>.Get(() => f.get_Room(currentPhase))
                    .Take(fRoom => fRoom.Id == room.Id)
                    .Else(() => false);
        }


        private static bool SameToRoom(Autodesk.Revit.DB.Architecture.Room room, FamilyInstance f, Phase currentPhase)
        {
            // To-room and from-room cover inserts such as doors between two rooms, which match
            // whichever side this room is on.
            return Ignore<Autodesk.Revit.Exceptions.InvalidOperationException>.Get(() => f.get_ToRoom(currentPhase))
                    .Take(fToRoom => fToRoom.Id == room.Id)
                    .Else(() => false);
        }

        private static bool SameFromRoom(Autodesk.Revit.DB.Architecture.Room room, FamilyInstance f, Phase currentPhase)
        {
            return Ignore<Autodesk.Revit.Exceptions.InvalidOperationException>.Get(() => f.get_FromRoom(currentPhase))
                    .Take(fFromRoom => fFromRoom.Id == room.Id)
                    .Else(() => false);
        }

    }
}
