/*
 * Reports a room's height as a length attribute: volume divided by area when the document computes
 * volumes, otherwise the room's unbounded height, then converts it to the requested unit and
 * precision or, without a requested unit, to the current length preference.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Autodesk.Revit.DB.Architecture;
using Integration.Concepts.Model;
using Galtenix.UnitConversion;
using Domain;
using AttributeClass = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room {
    internal class RoomHeightAttributeDefinition : AbstractCustomAttributeDefinition {
        private readonly IUnitPreferences preferenceManager;
        private readonly IRevitUnitConverter unitConverter;

        public RoomHeightAttributeDefinition(IRevitUnitConverter unitConverter, IUnitPreferences preferenceManager)
            : base("GaltenixExtraAttribute.ROOM_HEIGHT", AttributeClass.GetLang("LANG_ROOM_HEIGHT_VOLUME_AREA_OR_UNBOUNDED_HEIGHT"), AttributeClass.GetLang("LANG_DIMENSIONS"), true) {
            this.unitConverter = unitConverter;
            this.preferenceManager = preferenceManager;
            this.LabelDescription = AttributeClass.GetLang("LANG_IF_VOLUME_CALCULATIONS_ARE_ENABLED_IN_THE_DOCUMENT_SETTINGS");
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType) {
            // A missing request or an Unknown unit both fall back to the user's current length
            // unit; precision stays null unless requested.
            var unitType = getValueAsRequestType.Take(request => request.RequestUnitType).Else(() => UnitTypes.Unknown);
            var precision = getValueAsRequestType.Take(request => request.Precision).Else<int?>(() => null);
            if (unitType == UnitTypes.Unknown) {
                unitType = preferenceManager.GetCurrentLengthUnitType();
            }

            var room = (Autodesk.Revit.DB.Architecture.Room)fromObject;
            double height;
            var isCalculated = Autodesk.Revit.DB.AreaVolumeSettings.GetAreaVolumeSettings(room.Document).ComputeVolumes;

            if (isCalculated) {
                // Example: volume 300 over area 100 gives height 3 in the document's internal
                // units; volume 0 over area 0 gives NaN, which is reported as 0.
                height = room.Volume / room.Area;
                if (double.IsNaN(height)) {
                    return new ElementValue(0, unitType);
                }
            } else {
                height = room.UnboundedHeight;
            }

            // Catches out-of-range heights such as the infinity from a nonzero volume over zero
            // area, reporting 0 instead of converting them.
            if (height > 7.922816251426434E+28 || height < -7.922816251426434E+28) {
                return new ElementValue(0, unitType);
            }

            return unitConverter.ConvertValue(height, unitType, precision);
        }
    }
}
