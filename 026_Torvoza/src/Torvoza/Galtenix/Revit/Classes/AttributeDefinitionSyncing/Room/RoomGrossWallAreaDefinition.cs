/*
 * Computes the total wall area around a room, read-only. The room's solid is built from its
 * finish-face boundaries, and the area of each side subface is converted into the requested unit,
 * or else the user's current area unit, and then summed. Unplaced rooms and geometry that the
 * calculator rejects read as zero, and writing always throws NotSupportedException.
 */
using System;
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
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using static Languages.Language;

// ReSharper disable once CheckNamespace
namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    using Room = Autodesk.Revit.DB.Architecture.Room;

    public class RoomGrossWallAreaDefinition : AbstractCustomAttributeDefinition
    {
        private readonly IRevitUnitConverter unitConverter;
        private readonly IUnitPreferences preferenceManager;

        public RoomGrossWallAreaDefinition( IRevitUnitConverter unitConverter, IUnitPreferences preferenceManager) 
            : base("GaltenixExtraAttribute.GROSS_ROOM_WALL_AREA", GetLang("LANG_GROSS_WALL_AREA"), GetLang("LANG_DIMENSIONS"), true)
        {
            this.unitConverter = unitConverter;
            this.preferenceManager = preferenceManager;
            LabelDescription = GetLang("LANG_AREA_OF_ALL_THE_WALLAREA_IN_THE_ROOM");
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Undefined marks the absence of a requested unit, whether the request itself is
            // missing or simply carries no unit.
            UnitTypes unitType = getValueAsRequestType.Take(request => request.RequestUnitType).Else(() => UnitTypes.Undefined);

            if (unitType == UnitTypes.Undefined)
            {
                unitType = preferenceManager.GetCurrentAreaUnitType();
            }

            // Direct cast, so passing anything but a Room throws InvalidCastException.
            Room room = (Room) fromObject;
            // A room with no Location is not placed and has no geometry, so zero is returned in
            // the chosen unit.
            if (room.Location == null)
            {
                return new ElementValue(0, unitType);
            }

		    SpatialElementBoundaryOptions sbo = new SpatialElementBoundaryOptions();

		    // Finish measures to the finish faces of the bounding elements rather than to their
		    // core or centre.
		    sbo.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;

            SpatialElementGeometryCalculator calculator = new SpatialElementGeometryCalculator(room.Document, sbo);

            SpatialElementGeometryResults results;
            try
            {
                results = calculator.CalculateSpatialElementGeometry(room);    
            }
            catch (ArgumentException )
            {
                return new ElementValue(0, unitType);
            }
            

            Solid roomSolid = results.GetGeometry();

            var wallArea = 0.0;
            foreach (Face face in roomSolid.Faces) 
            {
                var subfaces = results.GetBoundaryFaceInfo(face);
                foreach (var subface in subfaces)
                {
                    // Only Side subfaces, the room's vertical boundary faces, count; Top and
                    // Bottom subfaces are dropped.
                    if (subface.SubfaceType == SubfaceType.Side)
                    {
                        // Each subface is converted before summing; for example, side subfaces of
                        // 100 and 50 internal units add their two converted values. No
                        // host-element filter is applied, so every side face counts.
                        wallArea += (double) unitConverter.ConvertValue(subface.GetSubface().Area, unitType).Value;
                    }
                }
            }

            return new ElementValue(wallArea, unitType);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            throw new System.NotSupportedException();
        }
    }
}
