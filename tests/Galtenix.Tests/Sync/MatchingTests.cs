/*
 * Tests the key matching between planned rows and model elements, the category and room-key rules
 * the grouping uses, and the checks on sync attribute configurations. PlannedRow and its mapper
 * are the database side, bound to the room table. ModelElement is the model side: it keeps its
 * parameters in a dictionary keyed by attribute id, with Number as the key parameter. KeyMatcher
 * builds a Matcher from one Key element that ties the external Number parameter to
 * PlannedRow.Number; each test runs lists from both sides through it and inspects the result's
 * buckets. The validator tests pass one set of parameter names across calls, which is how a name
 * used twice is caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Import;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Xunit;

namespace Galtenix.Tests.Sync
{
    /// <summary>A planned room or item row as the database side holds it.</summary>
    public class PlannedRow : DbParametricItem
    {
        /// <summary>
        /// Mapped as the row's id attribute; Number is what the matcher compares.
        /// </summary>
        public int Id { get; set; }
        public string Number { get; set; }
    }

    public class PlannedRowMapper : DbItemMapper<PlannedRow>
    {
        /// <summary>
        /// Maps the row to the room table, with id and number as its columns.
        /// </summary>
        public PlannedRowMapper() : base("room")
        {
            Value("id").BindTo(x => x.Id).WithAttributeType(new AttributeType(AttributeDataType.Id));
            Value("number").BindTo(x => x.Number);
        }
    }

    /// <summary>A space or instance of the model, with its parameters by name (what the CAD side hands in).</summary>
    public class ModelElement : IExternalRoom
    {
        /// <summary>
        /// The dictionary passed in is kept as given rather than copied, so writes made through
        /// SetElementValue also appear in the caller's dictionary.
        /// </summary>
        private readonly Dictionary<string, object> parameters;

        /// <summary>
        /// Always creates the Number parameter, even with an empty or null value, so an element
        /// built this way never counts as missing its key.
        /// </summary>
        public ModelElement(string id, string number) : this(id, new Dictionary<string, object> { ["Number"] = number }) { }

        public ModelElement(string id, Dictionary<string, object> parameters)
        {
            Id = id;
            this.parameters = parameters;
        }

        public string Id { get; }
        public string Label => Id;
        /// <summary>
        /// Null when the parameter is absent; a non-string value makes the cast throw.
        /// </summary>
        public string Name => parameters.TryGetValue("Name", out var name) ? (string)name : null;
        public string Number => parameters.TryGetValue("Number", out var number) ? (string)number : null;
        /// <summary>
        /// Tests only that the parameter exists, so an element whose Number is the empty string
        /// still has its key parameter defined.
        /// </summary>
        public bool IsKeyParamDefined => parameters.ContainsKey("Number");
        public bool IsEditable => true;
        /// <summary>
        /// Looks the value up by the definition's StringId; an absent parameter yields a value
        /// wrapping null.
        /// </summary>
        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition) =>
            new ElementValue(parameters.TryGetValue(fromDefinition.StringId, out var value) ? value : null);
        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType) => GetElementValue(fromDefinition);
        public bool ElementHasParam(IExternalAttributeDefinition definition) => parameters.ContainsKey(definition.StringId);
        /// <summary>
        /// Always writes the value, adding the parameter if it is missing, and reports success
        /// whatever the skip flags say.
        /// </summary>
        public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
        {
            parameters[toDefinition.StringId] = value.Value;
            return true;
        }
        public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true) => true;
        /// <summary>
        /// Throws KeyNotFoundException for a parameter that is not set.
        /// </summary>
        public object Value(string parameter) => parameters[parameter];
    }

    // Planned rooms and equipment paired with the model's spaces and instances on the key
    // pair of an attribute configuration (Matcher, as SyncManagerBase.Match builds it).
    public class MatchingTests
    {
        /// <summary>
        /// A single mapper shared by all tests; it supplies the Number property definition for the
        /// key.
        /// </summary>
        private static readonly PlannedRowMapper Mapper = new PlannedRowMapper();

        private static IMatcher<ModelElement, PlannedRow> KeyMatcher()
        {
            // The key is the only configured element, so matching compares Number and nothing
            // else.
            var key = new AttributeConfigurationElement
            {
                Direction = AttributeConfigurationElementDirection.Key,
                ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon("Number", "Number", "Identity"),
            };
            // Ties the key to PlannedRow.Number and its number column.
            key.SetGaltenixAttributeDefinition(Mapper.GetProperty(x => x.Number), "Number", null, "number");
            return new Matcher<ModelElement, PlannedRow>(new RuntimeAttributeConfiguration("Rooms", new[] { key }));
        }

        private static PlannedRow Planned(int id, string number) => new PlannedRow { Id = id, Number = number };

        [Fact]
        public void Planned_rooms_and_model_spaces_are_paired_on_the_key()
        {
            var a1 = Planned(1, "A1");
            var a2 = Planned(2, "A2");
            var b1 = Planned(3, "B1");
            var spaceA1 = new ModelElement("s1", "A1");
            var spaceB1 = new ModelElement("s2", "B1");
            var spaceC1 = new ModelElement("s3", "C1");

            // The model elements come in a different order from the planned rows, so pairing has
            // to go by key, not by position.
            var result = KeyMatcher().Match(new[] { a1, a2, b1 }, new[] { spaceB1, spaceC1, spaceA1 });

            // A1 and B1 pair up; A2 and C1 have no partner.
            Assert.Equal(2, result.Linked.Count);
            Assert.All(result.Linked, l => Assert.Equal(LinkedItemStates.Linked, l.State));
            // A link can be looked up from either side.
            Assert.Same(spaceA1, result.GetLinkedItem(a1).ExternalElement);
            Assert.Same(b1, result.GetLinkedItem(spaceB1).GaltenixItem);
            Assert.Equal(new[] { a2 }, result.OnlyGaltenix);
            Assert.Equal(new[] { spaceC1 }, result.OnlyExternalApplication);
        }

        [Fact]
        public void Duplicate_keys_on_either_side_link_nothing_and_are_reported_once_each()
        {
            // Three planned rows share key A, which no element has; one planned row has key Q,
            // which three elements share.
            var p1 = Planned(1, "A");
            var p2 = Planned(2, "A");
            var p3 = Planned(3, "A");
            var q = Planned(4, "Q");
            var q1 = new ModelElement("m1", "Q");
            var q2 = new ModelElement("m2", "Q");
            var q3 = new ModelElement("m3", "Q");

            var result = KeyMatcher().Match(new[] { p1, p2, p3, q }, new[] { q1, q2, q3 });

            // No key is unique on both sides, so nothing links.
            Assert.Empty(result.Linked);
            Assert.Equal(new[] { p1, p2, p3 }.OrderBy(p => p.Id), result.DuplicateGaltenix.OrderBy(p => p.Id));
            Assert.Equal(new[] { q1, q2, q3 }.OrderBy(m => m.Id), result.DuplicateExternalApplication.OrderBy(m => m.Id));
            // The planned item whose key the model holds twice is no planned-only item.
            Assert.Empty(result.OnlyGaltenix);
            Assert.Empty(result.OnlyExternalApplication);
        }

        [Fact]
        public void Empty_keys_and_a_missing_key_parameter_are_told_apart()
        {
            // A key made only of spaces lands in the empty group together with the null key.
            var blank = Planned(1, "  ");
            var unset = Planned(2, null);
            // Has the Number parameter with an empty value, whereas noParameter has no Number at
            // all.
            var emptySpace = new ModelElement("e", "");
            var noParameter = new ModelElement("n", new Dictionary<string, object> { ["Name"] = "Office" });

            var result = KeyMatcher().Match(new[] { blank, unset }, new[] { emptySpace, noParameter });

            Assert.Equal(new[] { blank, unset }, result.EmptyKeyParameterItemsGaltenix);
            Assert.Equal(new[] { emptySpace }, result.EmptyKeyParameterItemsExternalApplication);
            // Only an element that lacks the Number parameter altogether counts as missing its
            // key.
            Assert.Equal(new[] { noParameter }, result.MissingKeyParameterItemsExternalApplication);
            // Planned rows with empty keys still count among all the planned-only rows.
            Assert.Equal(new[] { blank, unset }, result.AllOnlyGaltenix);
            Assert.Empty(result.Linked);
        }

        [Fact]
        public void One_to_many_groups_the_instances_of_one_planned_item()
        {
            var chair = Planned(1, "CH-1");
            var desk = Planned(2, "DK-1");
            var chairs = Enumerable.Range(1, 3).Select(i => new ModelElement("c" + i, "CH-1")).ToList();
            var lamp1 = new ModelElement("l1", "LP-1");
            var lamp2 = new ModelElement("l2", "LP-1");

            // With oneToMany set, several elements sharing a key can join one planned row instead
            // of being reported as duplicates.
            var result = KeyMatcher().Match(new[] { chair, desk }, chairs.Concat(new[] { lamp1, lamp2 }), oneToMany: true);

            var link = Assert.Single(result.Linked);
            Assert.Equal(LinkedItemStates.LinkedOneToMany, link.State);
            Assert.Equal(chairs, link.ExternalElements);
            // LinkedCount counts the 3 elements, while Linked holds the single link.
            Assert.Equal(3, result.LinkedCount);
            // Any of the grouped instances leads back to the same link.
            Assert.Same(link, result.GetLinkedItem(chairs[2]));
            Assert.Equal(new[] { desk }, result.OnlyGaltenix);
            // The lamps share a key but have no planned row, so they are model-only rather than
            // duplicates.
            Assert.Equal(new[] { lamp1, lamp2 }, result.OnlyExternalApplication);
        }

        [Fact]
        public void A_link_holds_either_one_element_or_a_one_to_many_list()
        {
            // A link that already holds a single element refuses a list.
            var single = new LinkedItemBase<ModelElement, PlannedRow> { State = LinkedItemStates.Linked, ExternalElement = new ModelElement("a", "A") };
            Assert.Throws<InvalidOperationException>(() => single.ExternalElements = new[] { new ModelElement("b", "A") });

            // A state of Linked rather than LinkedOneToMany also refuses a list.
            var notOneToMany = new LinkedItemBase<ModelElement, PlannedRow> { State = LinkedItemStates.Linked };
            Assert.Throws<InvalidOperationException>(() => notOneToMany.ExternalElements = new[] { new ModelElement("b", "A") });
            // With neither a single element nor a list, the link reports no external items.
            Assert.Empty(notOneToMany.AllExternalItems);
        }
    }

    // The rules the grouping rests on: which configuration applies to a model category, and when a
    // planned and a modelled key are the same key.
    public class GroupingRuleTests
    {
        /// <summary>
        /// A category of type Family whose subcategory flag depends on whether it has a parent
        /// name; its id is always 0.
        /// </summary>
        private class Category : IHaveCategory
        {
            public string Type => "Family";
            public bool IsCategorySubCategory => ParentCategoryName != null;
            public string CategoryName { get; set; }
            public string ParentCategoryName { get; set; }
            public int CategoryId => 0;
        }

        [Fact]
        public void A_configuration_applies_to_a_category_exactly_or_through_its_parent()
        {
            // One identifier names a top-level category; the other names a parent and a
            // subcategory.
            var applicableTo = new IdentifierCollection(new List<IIdentifier> { new StringIdentifier("Furniture"), new StringIdentifier("Doors", "Sliding") });

            Assert.Equal(ConfigMatchType.Exact, applicableTo.IsMatch(new Category { CategoryName = "Furniture" }));
            // Chairs under Furniture matches through its parent.
            Assert.Equal(ConfigMatchType.MatchesParent, applicableTo.IsMatch(new Category { ParentCategoryName = "Furniture", CategoryName = "Chairs" }));
            // The two-part identifier matches exactly only when both the parent and the
            // subcategory agree.
            Assert.Equal(ConfigMatchType.Exact, applicableTo.IsMatch(new Category { ParentCategoryName = "Doors", CategoryName = "Sliding" }));
            // A two-part identifier never matches a top-level category.
            Assert.Equal(ConfigMatchType.None, applicableTo.IsMatch(new Category { CategoryName = "Doors" }));
            // Swing under Doors matches neither identifier, because the parent alone does not
            // satisfy a two-part identifier.
            Assert.Equal(ConfigMatchType.None, applicableTo.IsMatch(new Category { ParentCategoryName = "Doors", CategoryName = "Swing" }));
        }

        [Fact]
        public void Planned_and_modelled_keys_are_one_key_regardless_of_case_but_empty_keys_never_match()
        {
            // The dictionary is keyed by the common RoomKey type, so a lookup with a planned key
            // works only if equality and hash codes agree across both key kinds.
            var modelledByKey = new Dictionary<RoomKey, string> { [new ModelledRoomKey("a-101")] = "space 1" };

            // Case is ignored across the planned and modelled kinds.
            Assert.True(new PlannedRoomKey("A-101").Equals(new ModelledRoomKey("a-101")));
            Assert.Equal("space 1", modelledByKey[new PlannedRoomKey("A-101")]);
            // Whitespace-only keys are unequal even when both sides hold the same text.
            Assert.False(new PlannedRoomKey(" ").Equals(new ModelledRoomKey(" ")));
            // The Empty key and a key built from null are not equal through == either.
            Assert.False(PlannedRoomKey.Empty == new PlannedRoomKey(null));
        }
    }
    // The checks a sync configuration passes before values move: a target side that can't be
    // written, an outside parameter named twice, a missing attribute.
    public class ConfigurationRuleTests
    {
        /// <summary>
        /// Builds one element whose external parameter uses the same text as its id and label,
        /// optionally read-only. The lambda passed with the Number property always returns Nothing,
        /// which leaves the database side with no import attribute. With withDbAttribute false, the
        /// database attribute is left out entirely.
        /// </summary>
        private static AttributeConfigurationElement Element(AttributeConfigurationElementDirection direction, string parameter, bool parameterReadOnly = false, bool withDbAttribute = true)
        {
            var element = new AttributeConfigurationElement
            {
                Direction = direction,
                ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon(parameter, parameter, "Data") { IsReadOnly = parameterReadOnly },
            };
            if (withDbAttribute)
                element.SetGaltenixAttributeDefinition(new PlannedRowMapper().GetProperty(x => x.Number), "Number", _ => Maybe<IImportAttribute>.Nothing, "number");
            return element;
        }

        /// <summary>
        /// Runs the validator against a set of parameter names already in use. Passing the same set
        /// to several calls lets a later element collide with an earlier one. canCreate allows a
        /// missing external parameter to be created.
        /// </summary>
        private static bool Valid(AttributeConfigurationElement element, HashSet<string> names = null, bool canCreate = false) =>
            new AttributeElementValidator(element, canCreate).Validate(names ?? new HashSet<string>(), out _);

        [Fact]
        public void A_target_side_that_cannot_be_written_fails_the_configuration()
        {
            // A key element with both sides present passes.
            Assert.True(Valid(Element(AttributeConfigurationElementDirection.Key, "Number")));
            // No import attribute: the database side is read-only.
            Assert.False(Valid(Element(AttributeConfigurationElementDirection.ToGaltenix, "Number")));
            // Writing to a read-only external parameter fails.
            Assert.False(Valid(Element(AttributeConfigurationElementDirection.ToExternalApplication, "Number", parameterReadOnly: true)));
            // The same element with a writable parameter passes.
            Assert.True(Valid(Element(AttributeConfigurationElementDirection.ToExternalApplication, "Number")));
            // A key without a database attribute fails.
            Assert.False(Valid(Element(AttributeConfigurationElementDirection.Key, "Number", withDbAttribute: false)));
        }

        [Fact]
        public void An_outside_parameter_may_be_configured_once_and_may_be_missing_only_where_it_can_be_created()
        {
            // Shared between the two calls below, so the second call finds Number already in use.
            var names = new HashSet<string>();
            Assert.True(Valid(Element(AttributeConfigurationElementDirection.Key, "Number"), names));
            // Fails because the key has already put Number into the set.
            Assert.False(Valid(Element(AttributeConfigurationElementDirection.ToExternalApplication, "Number"), names));

            // Only a label is given, with no external attribute definition, so the parameter
            // counts as missing.
            var missing = new AttributeConfigurationElement { Direction = AttributeConfigurationElementDirection.ToExternalApplication, ExternalAttributeLabel = "Comment" };
            missing.SetGaltenixAttributeDefinition(new PlannedRowMapper().GetProperty(x => x.Number), "Number", null, "number");
            // A missing parameter fails unless the validator may create it.
            Assert.False(Valid(missing));
            Assert.True(Valid(missing, canCreate: true));
        }
    }
}
