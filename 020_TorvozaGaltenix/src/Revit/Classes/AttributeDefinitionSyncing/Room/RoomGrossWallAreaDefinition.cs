/*
 * Computes a room's gross wall area: the summed area of every side boundary face of the room's
 * calculated solid, measured at the wall finish. The unit comes from the request, and the current
 * area unit preference is used when the request has none or asks for NONE. Rooms without a
 * location, or whose geometry calculation throws ArgumentException, report 0 in that unit. The
 * attribute is read-only.
 */
using System;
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
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    public class RoomGrossWallAreaDefinition : AbstractCustomAttributeDefinition
    {
        private readonly IRevitUnitConverter unitConverter;
        private readonly IUnitPreferences preferenceManager;

        public RoomGrossWallAreaDefinition(IRevitUnitConverter unitConverter, IUnitPreferences preferenceManager) : base("GaltenixExtraAttribute.GROSS_ROOM_WALL_AREA", Language.Language.GetLang("LANG_GROSS_WALL_AREA"), Language.Language.GetLang("LANG_DIMENSIONS"), true)
        {
            this.unitConverter = unitConverter;
            this.preferenceManager = preferenceManager;
            LabelDescription = Language.Language.GetLang("LANG_AREA_OF_ALL_THE_WALLAREA_IN_THE_ROOM");
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // A missing request and an explicit NONE both fall through to the user's area unit
            // preference.
            var unitType = getValueAsRequestType.Take(request => request.RequestUnitType).Else(() => UnitTypes.NONE);
            if (unitType == UnitTypes.NONE)
            {
                unitType = preferenceManager.GetCurrentAreaUnitType();
            }

            // The direct cast throws InvalidCastException for anything but a Room, so callers must
            // only pass rooms.
            var room = (Autodesk.Revit.DB.Architecture.Room) fromObject;
            // A room with no Location gets 0 instead of a geometry calculation.
            if (room.Location == null)
            {
                return new ElementValue(0, unitType);
            }

            // Finish places boundaries at the finish face of bounding elements, so areas are those
            // seen from inside the room.
            var options = new SpatialElementBoundaryOptions()
                {
                    SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish
                };

            var calculator = new SpatialElementGeometryCalculator(room.Document, options);

            SpatialElementGeometryResults geometryResults;
            try
            {
                geometryResults = calculator.CalculateSpatialElementGeometry(room);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return new ElementValue(0, unitType);
            }

            Solid roomGeometry = geometryResults.GetGeometry();
            double totalArea = 0;

            foreach (Face face in roomGeometry.Faces)
            {
                var calculationResults = geometryResults.GetBoundaryFaceInfo(face);

                foreach (var calculationResult in calculationResults)
                {
                    // Only Side subfaces count as wall area; Top and Bottom subfaces are skipped.
                    if (calculationResult.SubfaceType != SubfaceType.Side)
                    {
                        continue;
                    }
                    // Each subface is converted before adding, so totalArea is already in unitType
                    // when it is returned.
                    totalArea += (double)unitConverter.ConvertValue(calculationResult.GetSubface().Area, unitType).Value;
                }
            }
            return new ElementValue(totalArea, unitType);
        }
    }
}
