/*
 * Computes a room's or MEP space's height for export. When the document computes volumes, the
 * height is the average height, volume divided by area; otherwise it is the unbounded height. The
 * result is converted to the requested or preferred length unit. GetValueFrom picks the target
 * unit and precision, then dispatches on element type to one of two parallel helpers.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Domain;
using Galtenix.UnitConversion;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Languages;
using System;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
	using Language = Languages.Language;
	internal class RoomHeightAttributeDefinition : AbstractCustomAttributeDefinition
	{
		private readonly IUnitPreferences preferenceManager;
		private readonly IRevitUnitConverter unitConverter;

		public RoomHeightAttributeDefinition(IRevitUnitConverter unitConverter, IUnitPreferences preferenceManager) : base(
				"GaltenixExtraAttribute.ROOM_HEIGHT",
				Language.GetLang("LANG_ROOM_HEIGHT_VOLUME_AREA_OR_UNBOUNDED_HEIGHT"),
				Language.GetLang("LANG_DIMENSIONS"),
				true)
		{
			this.unitConverter = unitConverter;
			this.preferenceManager = preferenceManager;
			this.LabelDescription = Language.GetLang("LANG_IF_VOLUME_CALCULATIONS_ARE_ENABLED_IN_THE_DOCUMENT_SETTINGS");
		}

		public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
		{
			// No request, or a request with an Undefined unit, falls back to the current length
			// preference below; precision stays null unless requested.
			var convertValueToUnitType = getValueAsRequestType.Take(request => request.RequestUnitType).Else(() => Infrastructure.Units.UnitTypes.Undefined);

			var precision = getValueAsRequestType.Take(request => request.Precision).Else(() => (int?)null);

			if (convertValueToUnitType == Infrastructure.Units.UnitTypes.Undefined)
			{
				convertValueToUnitType = preferenceManager.GetCurrentLengthUnitType();
			}

			// Room is checked before Space; each goes to its own helper.
			if (fromObject is Autodesk.Revit.DB.Architecture.Room)
			{
				return GetRoomHeight((Autodesk.Revit.DB.Architecture.Room)fromObject, convertValueToUnitType, precision);
			}

			if (fromObject is Autodesk.Revit.DB.Mechanical.Space)
			{
				return GetSpaceHeight((Autodesk.Revit.DB.Mechanical.Space)fromObject, convertValueToUnitType, precision);
			}

			// Any other object type throws, naming that type.
			throw new System.ArgumentException(fromObject.GetType().Name);
		}

		public override bool SetValueTo(object toObject, ElementValue value)
		{
			throw new NotImplementedException();
		}

		private ElementValue GetRoomHeight(Autodesk.Revit.DB.Architecture.Room room, Infrastructure.Units.UnitTypes convertValueToUnitType, int? precision)
		{
			double volume;
			var settings = AreaVolumeSettings.GetAreaVolumeSettings(room.Document);
			bool computeVolumes = settings.ComputeVolumes;
			if (computeVolumes)
			{
				// Average height: for example, volume 300 over area 100 gives 3 in internal units;
				// 0/0 is NaN and returns 0 directly.
				volume = room.Volume / room.Area;
				if (double.IsNaN(volume))
				{
					return new ElementValue(0, convertValueToUnitType);
				}
			}
			else
			{
				volume = room.UnboundedHeight;
			}

			// A zero area with nonzero volume gives infinity, which fails this range test and also
			// yields 0, as does any value too large for decimal.
			if (volume > (double)decimal.MaxValue || volume < (double)decimal.MinValue)
			{
				return new ElementValue(0, convertValueToUnitType);
			}

			// The converter receives the internal-units value plus the target unit and precision.
			return this.unitConverter.ConvertValue(volume, convertValueToUnitType, precision);
		}

		/// <summary>
		/// Same steps as GetRoomHeight, applied to a Space's volume, area and unbounded height.
		/// </summary>
		private ElementValue GetSpaceHeight(Autodesk.Revit.DB.Mechanical.Space space, Infrastructure.Units.UnitTypes convertValueToUnitType, int? precision)
		{
			double volume;
			bool computeVolumes = AreaVolumeSettings.GetAreaVolumeSettings(space.Document).ComputeVolumes;
			if (computeVolumes)
			{
				volume = space.Volume / space.Area;
				if (double.IsNaN(volume))
				{
					return new ElementValue(0, convertValueToUnitType);
				}
			}
			else
			{
				volume = space.UnboundedHeight;
			}

			if (volume > (double)decimal.MaxValue || volume < (double)decimal.MinValue)
			{
				return new ElementValue(0, convertValueToUnitType);
			}

			return this.unitConverter.ConvertValue(volume, convertValueToUnitType, precision);
		}
	}
}
