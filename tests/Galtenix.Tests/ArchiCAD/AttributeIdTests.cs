/*
 * Checks the three id formats for ArchiCAD attributes against each other. Each serializer's output
 * must be accepted only by its own recognizer and must parse back to the exact parts it was built
 * from. Malformed input or a blank part must raise ArgumentException.
 */
using System;
using Torvoza.Galtenix.ArchiCAD;
using Xunit;

namespace Galtenix.Tests.ArchiCAD
{
    // The add-in's configurations and syncs rest on this: a configuration stores each ArchiCAD attribute as one id string, and the
    // zone/object readers and writers route an id to the IFC property, IFC attribute or property
    // definition call by its form, then take its parts back out.
    public class AttributeIdTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// serializers.
        /// </summary>
        private readonly IFCPropertySerializer ifcProperties = new IFCPropertySerializer();
        private readonly IFCAttributeSerializer ifcAttributes = new IFCAttributeSerializer();
        private readonly ACPropDefSerializer propertyDefinitions = new ACPropDefSerializer();

        [Fact]
        public void Each_kind_of_id_is_recognised_only_by_its_own_parser_and_parses_back_to_its_parts()
        {
            var property = ifcProperties.Serialize("Pset_SpaceCommon", "GrossPlannedArea", "IfcAreaMeasure");
            var attribute = ifcAttributes.Serialize("LongName", "IfcLabel");
            var definition = propertyDefinitions.Serialize("Room data", "Function");

            // The cross checks matter because an id accepted by two recognizers could not be
            // routed by its form alone.
            Assert.True(ifcProperties.IsIFCPropertyDefinition(property));
            Assert.False(ifcProperties.IsIFCPropertyDefinition(attribute));
            Assert.False(ifcProperties.IsIFCPropertyDefinition(definition));
            Assert.True(ifcAttributes.IsIFCAttributeDefinition(attribute));
            Assert.False(ifcAttributes.IsIFCAttributeDefinition(property));
            Assert.False(ifcAttributes.IsIFCAttributeDefinition(definition));
            Assert.True(propertyDefinitions.IsValidFormat(definition));
            Assert.False(propertyDefinitions.IsValidFormat(property));

            var parsedProperty = ifcProperties.Parse(property);
            Assert.Equal(("Pset_SpaceCommon", "GrossPlannedArea", "IfcAreaMeasure"), (parsedProperty.PSetName, parsedProperty.Name, parsedProperty.IFCType));
            var parsedAttribute = ifcAttributes.Parse(attribute);
            Assert.Equal(("LongName", "IfcLabel"), (parsedAttribute.Name, parsedAttribute.IFCType));
            var parsedDefinition = propertyDefinitions.Deserialize(definition);
            Assert.Equal(("Room data", "Function"), (parsedDefinition.GroupName, parsedDefinition.PropertyName));
        }

        [Fact]
        public void A_malformed_id_or_a_blank_part_is_refused()
        {
            // This property id has the leading tag but only a set name and a type, with the
            // property name missing, so Parse must throw rather than return a partial result.
            Assert.Throws<ArgumentException>(() => ifcProperties.Parse("IFC_Prop|>Pset_SpaceCommon|>IfcAreaMeasure"));
            // A name of a single space counts as blank, so Serialize refuses parts that are only
            // whitespace, not just empty ones.
            Assert.Throws<ArgumentException>(() => ifcProperties.Serialize("Pset_SpaceCommon", " ", "IfcAreaMeasure"));
            // A definition id with a group but no property name is refused by Deserialize as well.
            Assert.Throws<ArgumentException>(() => propertyDefinitions.Deserialize("ACPropDef|>Room data"));
        }
    }
}
