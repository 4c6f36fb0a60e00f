/*
 * Checks how the zone item reads and writes values, against one in-memory host that plays every
 * native source and sink at once. Zone() wires a reader and a writer over that host and the three
 * id serializers, so an attribute id made by a serializer reaches the host source that belongs to
 * its format. Reads come straight from the host lists. Writes are held by the item until
 * CommitChanges, after which the host lists show what stuck and the item lists what was read-only
 * or missing. Each test gets a fresh host, since xUnit builds a new instance of the class per
 * test.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Xunit;

namespace Galtenix.Tests.ArchiCAD
{
    // Sync zones with rooms: the values a zone gives and takes, by attribute id, through the
    // add-in's zone reader and writer. The native side of the add-on (the host) is played by ZoneHost:
    // one zone with plain parameters, IFC properties, IFC attributes and element properties.
    public class ZoneValueTests
    {
        /// <summary>
        /// Element guid handed to the item; the host ignores every guid it is given and always
        /// answers for its one zone.
        /// </summary>
        private const string Guid = "zone-1";
        private static readonly IFCPropertySerializer IfcProperties = new IFCPropertySerializer();
        private static readonly IFCAttributeSerializer IfcAttributes = new IFCAttributeSerializer();
        private static readonly ACPropDefSerializer PropertyDefinitions = new ACPropDefSerializer();

        /// <summary>
        /// Ids are built by the same serializer instances the reader and writer get, so the item
        /// can parse them back to set, name and type; each one matches exactly one entry in the
        /// host's lists.
        /// </summary>
        private readonly string area = IfcProperties.Serialize("Pset_SpaceCommon", "GrossPlannedArea", "IfcAreaMeasure");
        private readonly string longName = IfcAttributes.Serialize("LongName", "IfcLabel");
        private readonly string function = PropertyDefinitions.Serialize("Room data", "Function");
        private readonly ZoneHost host = new ZoneHost();

        /// <summary>
        /// A new reader and writer are made on each call and passed to the item through factories;
        /// the host fills every interface slot, and the element info marks the zone as editable.
        /// </summary>
        private AcZoneItem Zone()
        {
            var reader = new ReadZoneParameterValues(host, host, IfcProperties, IfcAttributes, host, host, PropertyDefinitions);
            var writer = new WriteZoneParameterValues(host, host, IfcProperties, host, IfcAttributes, host, PropertyDefinitions);
            return new AcZoneItem(new ACElementInfo { Guid = Guid, Name = "Kitchen", IsEditable = true }, () => reader, () => writer);
        }

        /// <summary>
        /// The string serves as both id and display name; the third argument is false for every
        /// attribute in these tests.
        /// </summary>
        private static ACZoneAttributeDefinition Attribute(string id) => new ACZoneAttributeDefinition(id, id, false);

        [Fact]
        public void Each_kind_of_attribute_is_read_from_its_own_host_source()
        {
            var zone = Zone();

            // 1.01 appears only under the host's ROOM_NUMBER parameter, so the number must be read
            // through that parameter.
            Assert.Equal("1.01", zone.Number);
            Assert.Equal("25", zone.GetElementValue(Attribute(area)).Value);
            Assert.Equal("Kitchen", zone.GetElementValue(Attribute(longName)).Value);
            Assert.Equal("Cooking", zone.GetElementValue(Attribute(function)).Value);
            // The host answers an unknown parameter name with an undefined value holding null,
            // which the item reports as absent.
            Assert.False(zone.ElementHasParam(Attribute("NO_SUCH_PARAM")));
        }

        [Fact]
        public void Writes_wait_for_the_commit_and_read_only_or_missing_attributes_are_recorded()
        {
            var zone = Zone();

            // Both writes are accepted, yet the assert below still finds the old area in the host,
            // so nothing reaches the host before the commit.
            Assert.True(zone.SetElementValue(new ElementValue("30"), Attribute(area)));
            Assert.True(zone.SetElementValue(new ElementValue("Dining"), Attribute(function)));
            // LongName is read-only in the host, so this set is refused at once; the host's
            // attribute writer also always fails, which keeps Kitchen after the commit.
            Assert.False(zone.SetElementValue(new ElementValue("Hall"), Attribute(longName), true, false));
            // An unknown id is accepted here and is only found missing when the commit tries it.
            Assert.True(zone.SetElementValue(new ElementValue("x"), Attribute("NO_SUCH_PARAM")));
            Assert.Equal("25", host.Properties.Single().Value);

            Assert.True(zone.CommitChanges());

            Assert.Equal("30", host.Properties.Single().Value);
            Assert.Equal("Dining", host.ElementProperties.Single().Value);
            Assert.Equal("Kitchen", host.Attributes.Single().Value);
            // After the commit the item keeps refused ids and unmatched ids in separate lists,
            // each id listed once.
            Assert.Equal(new[] { longName }, zone.ReadOnlyAttributes.Select(a => a.StringId));
            Assert.Equal(new[] { "NO_SUCH_PARAM" }, zone.MissingAttributes.Select(a => a.StringId));
        }

        /// <summary>
        /// Stands in for the native side: one zone whose parameters, IFC properties, IFC attributes
        /// and element properties live in public lists that the tests inspect after a commit.
        /// </summary>
        private sealed class ZoneHost : ICanReadParameterValuesAllAtOnce, ICanReadIFCProperties, ICanReadIFCAttributes,
            ICanReadElementPropertyValues, ICanWriteParameterValuesAllAtOnce, ICanSetElementPropertyValues,
            ICanWriteIFCPropertyValue, ICanWriteIFCAttributeValue
        {
            public readonly Dictionary<string, string> Parameters = new Dictionary<string, string> { { "ROOM_NUMBER", "1.01" } };
            public readonly List<IFCPropertyHeader> Properties = new List<IFCPropertyHeader>
            {
                new IFCPropertyHeader { PSetName = "Pset_SpaceCommon", Name = "GrossPlannedArea", IFCType = "IfcAreaMeasure", Value = "25" }
            };
            public readonly List<IFCAttributeHeader> Attributes = new List<IFCAttributeHeader>
            {
                new IFCAttributeHeader { Name = "LongName", IFCType = "IfcLabel", Value = "Kitchen", HasValue = true, ReadOnly = true }
            };
            public readonly List<ACPropertyValue> ElementProperties = new List<ACPropertyValue>
            {
                new ACPropertyValue { GroupName = "Room data", ParamName = "Function", Value = "Cooking", IsDefined = true, IsEditable = true }
            };

            /// <summary>
            /// Every requested name yields a value; a name not in the dictionary comes back with a
            /// null value and neither the defined nor the editable flag set.
            /// </summary>
            public IEnumerable<ParameterValue> ReadAllParameterValues(string elementGuid, IList<string> parameterNames)
                => parameterNames.Select(n => Parameters.TryGetValue(n, out var v)
                    ? new ParameterValue(n, v) { IsDefined = true, IsEditable = true }
                    : new ParameterValue(n, null));

            /// <summary>
            /// Returns a new list, so a caller can't add to or remove from the list the host holds.
            /// </summary>
            public IEnumerable<IFCPropertyHeader> ReadAllIFCProperties(string elementGuid) => Properties.ToList();

            public IEnumerable<IFCAttributeHeader> ReadAllIFCAttributes(string elemGuid) => Attributes.ToList();

            /// <summary>
            /// Only definitions whose group and property name both match an entry come back; a
            /// definition with no match adds nothing.
            /// </summary>
            public IEnumerable<ACPropertyValue> ReadElementPropertyValues(string elemGuid, IEnumerable<ACPropertyDefinition> propertyIDs)
                => propertyIDs.SelectMany(id => ElementProperties.Where(p => p.GroupName == id.GroupName && p.ParamName == id.PropertyName)).ToList();

            /// <summary>
            /// Only names the host already has are written and returned; an unknown name is left
            /// out of the result, so its absence shows the caller it did not land.
            /// </summary>
            public IEnumerable<ParameterValue> WriteAllParameterValues(string elemGuid, IList<ParameterValue> parameterValues)
                => parameterValues.Where(p => Parameters.ContainsKey(p.ParamName)).Select(p =>
                {
                    Parameters[p.ParamName] = p.Value;
                    return new ParameterValue(p.ParamName, p.Value) { IsDefined = true, IsEditable = true };
                }).ToList();

            public IEnumerable<ACPropertyValue> SetPropertyValues(string elemGuid, IEnumerable<ACPropertyValue> values)
            {
                var written = new List<ACPropertyValue>();
                foreach (var value in values)
                {
                    // Matched by group and parameter name; an unmatched value is skipped and left
                    // out of the result.
                    var i = ElementProperties.FindIndex(p => p.GroupName == value.GroupName && p.ParamName == value.ParamName);
                    if (i < 0) continue;
                    // The entry is read out, changed and stored back, so the change holds even if
                    // the type is a value type whose indexer returns a copy.
                    var stored = ElementProperties[i];
                    stored.Value = value.Value;
                    ElementProperties[i] = stored;
                    written.Add(stored);
                }
                return written;
            }

            public bool WriteIFCPropertyValue(string guid, string prtySetName, string prtyName, string ifcType, string value)
            {
                var i = Properties.FindIndex(p => p.PSetName == prtySetName && p.Name == prtyName);
                if (i < 0) return false;
                var stored = Properties[i];
                stored.Value = value;
                Properties[i] = stored;
                return true;
            }

            /// <summary>
            /// Every attribute write fails, which agrees with the read-only flag on the one
            /// attribute.
            /// </summary>
            public bool WriteIFCAttributeValue(string guid, string attbName, string ifcType, string value) => false;
        }
    }
}
