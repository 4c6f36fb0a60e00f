/*
 * Computes a room's gross wall area by measuring its finish-boundary geometry and adding up every
 * side sub-face, whatever host element it lies on. The unit comes from the request or, if none is
 * given, from the current area preference. Unplaced rooms, and rooms whose geometry cannot be
 * computed, report zero in that unit instead of an error.
 */
using System;
using Autodesk.Revit.DB;
using Galtenix.UnitConversion;
using Infrastructure.Preferences;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Language;
using Autodesk.Revit.DB.Architecture;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    using Room = Autodesk.Revit.DB.Architecture.Room;

    public class RoomGrossWallAreaDefinition : AbstractCustomAttributeDefinition
    {
        private readonly Document doc;
        private readonly IRevitUnitConverter unitConverter;
        private readonly IPreferenceManager preferenceManager;

        public RoomGrossWallAreaDefinition(Document doc, IRevitUnitConverter unitConverter, IPreferenceManager preferenceManager)
            : base("GaltenixExtraAttribute.GROSS_ROOM_WALL_AREA", Language.Language.GetLang("LANG_GROSS_WALL_AREA"), Language.Language.GetLang("LANG_DIMENSIONS"), true)
        {
            // This document is the one handed to the geometry calculator on each read.
            this.doc = doc;
            this.unitConverter = unitConverter;
            this.preferenceManager = preferenceManager;
            LabelDescription = Language.Language.GetLang("LANG_AREA_OF_ALL_THE_WALLAREA_IN_THE_ROOM");
        }

        public override ElementValue GetValueFrom(object fromObject,Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var unitType = getValueAsRequestType.Take(request => request.RequestUnitType).Else(() => UnitTypes.NONE);

            if (unitType == UnitTypes.NONE)
            {
                unitType = preferenceManager.GetCurrentAreaUnitType();
            }

            var value = 0.0;
            // The cast throws InvalidCastException for anything that is not a Room, so callers
            // must pass rooms only.
            var room = (Room)fromObject;
            // This avoids errors relacionados con Elements Unplaced
            if (room.Location == null)
            {
                return new ElementValue(0, unitType);
            }


            // Finish boundaries measure walls at their finish surface rather than at the wall
            // centre or core.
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

            var roomSolid = results.GetGeometry();

            foreach (Face face in roomSolid.Faces)
            {
                var subfaces = results.GetBoundaryFaceInfo(face);
                foreach (SpatialElementBoundarySubface subface in subfaces)
                {
                    // Only Side sub-faces count, so floor and ceiling faces are skipped. Each
                    // sub-face is converted before summing, so sides of 100 and 50 square feet
                    // give the converted equivalent of 150.
                    if (subface.SubfaceType == SubfaceType.Side)
                    {
                        value += (double) unitConverter.ConvertValue(subface.GetSubface().Area, unitType).Value;
                    }
                }
            }
            return new ElementValue(value, unitType);
        }
    }
}
