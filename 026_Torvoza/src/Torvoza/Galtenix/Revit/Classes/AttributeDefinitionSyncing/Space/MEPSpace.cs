/*
 * Defines three custom attributes that read and write properties of Revit MEP spaces directly
 * instead of through a named parameter: number of people, area per person and occupiability. Each
 * one casts the passed object to Autodesk.Revit.DB.Mechanical.Space, so any other object raises
 * InvalidCastException. The two occupancy setters first switch the space's OccupancyUnit to the
 * unit that matches the value being written, and the area value passes through an injected unit
 * converter in both directions.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Galtenix.UnitConversion;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Languages;
using Autodesk.Revit.DB.Mechanical;
using Infrastructure.Units;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space
{
    using Language = Languages.Language;
    class MEPSpaceNumberOfPeopleAttribute : AbstractCustomAttributeDefinition
    {
        public MEPSpaceNumberOfPeopleAttribute()
           : base("NumberOfPeople", Language.GetLang("LANG_NUMBER_OF_PEOPLE"), Autodesk.Revit.DB.LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYSIS_RESULTS), false)
        {
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // The head count is returned as stored, with no unit conversion.
            return new ElementValue(((Autodesk.Revit.DB.Mechanical.Space)fromObject).NumberofPeople);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            double numberOfPeople = Convert.ToDouble(value.Value);
            Autodesk.Revit.DB.Mechanical.Space mechanicalSpace = (Autodesk.Revit.DB.Mechanical.Space)toObject;

            // The occupancy unit is switched to Person before the count is written, so the space
            // holds the value as a number of people.
            mechanicalSpace.OccupancyUnit = OccupancyUnit.Person;
            mechanicalSpace.NumberofPeople = numberOfPeople;
            return true;
        }
    }

    class MEPSpaceAreaPerPersonAttribute : AbstractCustomAttributeDefinition
    {
        private readonly IRevitUnitConverter unitConverter;

        public MEPSpaceAreaPerPersonAttribute(IRevitUnitConverter unitConverter)
            : base("AreaPerPerson", Language.GetLang("LANG_AREA_PER_PERSON"), Autodesk.Revit.DB.LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYSIS_RESULTS), false)
        {
            // The same converter serves both reading and writing the area per person.
            this.unitConverter = unitConverter;
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Without a request, the value is returned in square metres.
            UnitTypes requestedUnitType = getValueAsRequestType.Take(request => request.RequestUnitType).Else(() => UnitTypes.SquareMeters);

            // The stored AreaperPerson is passed to the converter together with the requested unit
            // type, and the converter's result is returned unchanged.
            ElementValue areaPerPersonValue = unitConverter.ConvertValue(((Autodesk.Revit.DB.Mechanical.Space)fromObject).AreaperPerson, requestedUnitType);
            return areaPerPersonValue;
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            // A value that cannot become a decimal, such as a non-numeric string or NaN, throws
            // here before the space is touched.
            decimal areaFromPersonValueAsMetric = Convert.ToDecimal(value.Value);

            // The converter is given the unit type that the incoming value carries, and only its
            // numeric result is stored.
            ElementValue areaPerPersonValue = unitConverter.ConvertValue(Convert.ToDouble(areaFromPersonValueAsMetric), value.UnitType);
            Autodesk.Revit.DB.Mechanical.Space mechanicalSpace = (Autodesk.Revit.DB.Mechanical.Space)toObject;
            // OccupancyUnit is switched to area per person before AreaperPerson is set, in the
            // same order as the head-count setter.
            mechanicalSpace.OccupancyUnit = OccupancyUnit.SquareMeterPerson;
            mechanicalSpace.AreaperPerson = Convert.ToDouble(areaPerPersonValue.Value);
            return true;
        }
    }

    class MEPSpaceIsOccupiableAttribute : AbstractCustomAttributeDefinition
    {
        public MEPSpaceIsOccupiableAttribute()
           : base("Occupiable", Autodesk.Revit.DB.LabelUtils.GetLabelFor(BuiltInParameter.ROOM_OCCUPIABLE), Autodesk.Revit.DB.LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYSIS_RESULTS), false)
        {
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            return new ElementValue(((Autodesk.Revit.DB.Mechanical.Space)fromObject).Occupiable);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            // Convert.ToBoolean accepts booleans, the strings "True" or "False" in any case, or
            // numbers where nonzero means true; any other string throws FormatException.
            bool occupiableValue = Convert.ToBoolean(value.Value);
            int occupiableValueInt = occupiableValue ? 1 : 0;
            Autodesk.Revit.DB.Mechanical.Space mechanicalSpace = (Autodesk.Revit.DB.Mechanical.Space)toObject;
            // The flag is written as 1 or 0 to both ROOM_OCCUPIABLE and ROOM_OCCUPIABLE_HISTORY,
            // so the two parameters end up with the same value.
            mechanicalSpace.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ROOM_OCCUPIABLE).Set(occupiableValueInt);
            mechanicalSpace.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ROOM_OCCUPIABLE_HISTORY).Set(occupiableValueInt);
            return true;
        }
    }
}
