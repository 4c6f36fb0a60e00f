using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Infrastructure.ORM;
using Integration.Components.Concepts;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Xunit;

namespace Galtenix.Tests.Sync
{
    // (FF&E lists of a room or level: planned occurrences against the model's
    // instances): OccurrenceMatcher as the plug-in's OpenEquipment builds it - the key matcher's
    // links first, then the instances grouped on the values they hand to galteNix and the groups
    // searched against the occurrences (MatchingMap).
    public class OccurrenceMatchTests
    {
        private sealed class Occurrence : IAmPlannedOccurrence
        {
            private readonly string key;

            public Occurrence(string key, int quantity)
            {
                this.key = key;
                GrossQuantity = quantity;
            }

            public int? QuantityId => null;
            public int GrossQuantity { get; }
            public int? ArticleId => 1;
            public int? ListType => null;
            public string Comment => null;
            public string Priority => null;
            public bool IsEditable => true;
            public IEnumerable<Tuple<string, string>> InstanceAttributeValues => Enumerable.Empty<Tuple<string, string>>();
            public OccurrenceHost Host => OccurrenceHost.NONE;
            public int PlannedExistingQuantity => 0;
            public int RealExistingQuantity => 0;
            public bool HasSubArticles => false;
            public object GetValue(IAttributeDefinition attributeDefinition) => key;
            public override string ToString() => key;
        }

        private sealed class Instance : ModelElement, IHaveCategory
        {
            public Instance(string id, string key, string colour)
                : base(id, new Dictionary<string, object> { ["Number"] = key, ["Colour"] = colour }) { }
            public string Type => "Chair";
            public bool IsCategorySubCategory => false;
            public string CategoryName => "Furniture";
            public string ParentCategoryName => null;
            public int CategoryId => 1;
        }

        private static ICanMatchOccurrences<Instance> Matcher()
        {
            var key = new AttributeConfigurationElement
            {
                Direction = AttributeConfigurationElementDirection.Key,
                ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon("Number", "Number", "Identity"),
            };
            key.SetGaltenixAttributeDefinition(new PlannedRowMapper().GetProperty(x => x.Number), "Number", null, "number");
            // The colour is read from the model only: instances of one colour are one group.
            var colour = new AttributeConfigurationElement
            {
                Direction = AttributeConfigurationElementDirection.ToGaltenix,
                ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon("Colour", "Colour", "Data") { IsReadOnly = true },
            };
            var configuration = new RuntimeAttributeConfiguration("Occurrences", new[] { key, colour });
            return new OccurrenceMatcher<Instance>(new Matcher<Instance, IAmPlannedOccurrence>(configuration), instance => configuration,
                new InstancesGrouperByParams<Instance, IAmPlannedOccurrence>());
        }

        [Fact]
        public void Linked_instances_keep_their_occurrence_and_new_groups_find_the_one_of_their_quantity()
        {
            var linked = new Occurrence("A", 2);
            var threePlanned = new Occurrence("B", 3);
            var onePlanned = new Occurrence("C", 1);
            var notModelled = new Occurrence("D", 2);
            var instances = new[]
            {
                new Instance("a1", "A", "red"), new Instance("a2", "A", "red"), new Instance("r3", "", "red"),
                new Instance("b1", "", "blue"), new Instance("b2", "", "blue"), new Instance("b3", "", "blue"),
            };

            var matches = Matcher().MatchGroupOfOccurrences(instances, new[] { linked, threePlanned, onePlanned, notModelled },
                out var unmatchedInstances, out var unmatchedOccurrences).ToList();

            // The two red instances the key links to A stay with it; the new red one and the three
            // blue ones (groups of key and colour) go to the only occurrences of their quantity.
            Assert.Equal(new IAmPlannedOccurrence[] { linked, threePlanned, onePlanned }, matches.Select(m => m.GaltenixItem));
            Assert.Equal(new[] { "a1", "a2" }, matches[0].LinkedInstances.Select(i => i.Id));
            Assert.Equal(new[] { "b1", "b2", "b3" }, matches[1].GroupsOfExternalItems.Single().Select(i => i.Id));
            Assert.Equal(new[] { "r3" }, matches[2].GroupsOfExternalItems.Single().Select(i => i.Id));
            Assert.All(matches, m => Assert.False(m.IsAmbiguous));
            Assert.Empty(unmatchedInstances);
            Assert.Equal(new[] { notModelled }, unmatchedOccurrences);
        }

        [Fact]
        public void Groups_left_over_are_split_over_one_occurrence_shared_ambiguously_or_only_modelled()
        {
            var red = new[] { new Instance("r1", "", "red"), new Instance("r2", "", "red") };
            var blue = new[] { new Instance("b1", "", "blue") };

            // One occurrence left takes every group (to be split by the sync).
            var one = new Occurrence("X", 4);
            var match = Matcher().MatchGroupOfOccurrences(red.Concat(blue), new[] { one }, out _, out var none).Single();
            Assert.Same(one, match.GaltenixItem);
            Assert.Equal(2, match.GroupsOfExternalItems.Count);
            Assert.Equal(1, match.InstancesShortage);
            Assert.Empty(none);

            // Two occurrences and no group of their quantity: the groups go to them in turn, flagged.
            var first = new Occurrence("X", 5);
            var second = new Occurrence("Y", 5);
            var ambiguous = Matcher().MatchGroupOfOccurrences(red.Concat(blue), new[] { first, second }, out _, out _).ToList();
            Assert.Equal(new IAmPlannedOccurrence[] { first, second }, ambiguous.Select(m => m.GaltenixItem));
            Assert.All(ambiguous, m => Assert.True(m.IsAmbiguous));

            // Without occurrences the instances are only modelled: one match without an occurrence.
            var modelled = Matcher().MatchGroupOfOccurrences(red.Concat(blue), Enumerable.Empty<IAmPlannedOccurrence>(), out var unmatched, out _).Single();
            Assert.Null(modelled.GaltenixItem);
            Assert.Equal(3, modelled.GroupsOfExternalItems.Sum(g => g.Quantity));
            Assert.Empty(unmatched);
        }

        [Fact]
        public void A_turned_instance_on_the_rooms_wall_that_faces_the_room_belongs_to_it()
        {
            // The instances a room's list takes (026 InstancesInRoomExtension): one just outside the room's wall,
            // within the boundary tolerance, counts only if it faces the room. Its facing orientation is in
            // model coordinates already, whatever the instance's own rotation.
            var doc = new Autodesk.Revit.DB.Document(null, "model");
            var room = new Autodesk.Revit.DB.Architecture.Room(doc)
            {
                BoundingBox = new Autodesk.Revit.DB.BoundingBoxXYZ { Min = new Autodesk.Revit.DB.XYZ(0, 0, 0), Max = new Autodesk.Revit.DB.XYZ(10, 10, 3) }
            };
            var basin = new Autodesk.Revit.DB.FamilyInstance(doc, null)
            {
                Location = new Autodesk.Revit.DB.LocationPoint(new Autodesk.Revit.DB.XYZ(10.2, 5, 1)),
                Transform = Autodesk.Revit.DB.Transform.CreateRotation(Autodesk.Revit.DB.XYZ.BasisZ, Math.PI),
                FacingOrientation = new Autodesk.Revit.DB.XYZ(-1, 0, 0)
            };
            var belongs = typeof(Torvoza.Galtenix.Revit.RevitServices.InstancesInRoomExtension).GetMethod("BelongsToSpatialElement",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

            Assert.True((bool)belongs.Invoke(null, new object[] { room, Autodesk.Revit.DB.Transform.Identity, 0.0, 0.0, 0.5, basin, null, null }));
        }
    }
}
