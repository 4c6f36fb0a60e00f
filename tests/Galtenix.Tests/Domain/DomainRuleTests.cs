/*
 * Checks domain rules that run without a database: type-name trimming, culture-independent XSL
 * formatting, column naming, permission-level ordering and defaults, view filter copies, the
 * filter-condition manager and the conditions offered per attribute kind. Each test builds its own
 * objects, so they share no state. The one test that changes the thread culture restores it in a
 * finally block, so later tests on that thread keep the culture they started with.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Domain;
using Domain.Services.Filter;
using Domain.Services.FilterConditions;
using Domain.Services.Filter.Serialization;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // Domain rules that need no database: saved filters and export sources name their
    // target type, report values are written to the XSL documents.
    public class DomainRuleTests
    {
        [Fact]
        public void TargetTypeConverter_keeps_only_the_short_type_name()
        {
            // An assembly-qualified name is cut at the first comma and to its last dotted part,
            // giving "Room".
            Assert.Equal("Room", TargetTypeConverter.Convert("Domain.Room, Domain, Version=1.0.0.0"));
            // A name that is already short comes back unchanged.
            Assert.Equal("Room", TargetTypeConverter.Convert("Room"));
        }

        [Fact]
        public void UnitValue_is_written_to_XSL_with_a_point_whatever_the_user_culture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // nb-NO writes decimals with a comma, so a culture-dependent format would give
            // "12,5m2" and fail the assertion.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nb-NO");
            try
            {
                Assert.Equal("12.5m2", new UnitValue(12.5, new UnitType("Square metre", "m2")).ToXslString());
            }
            finally
            {
                // Restored even when the assertion throws, so a failure here can't leave later
                // tests under nb-NO.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Equipment_list_status_columns_are_named_by_list_id()
        {
            // The column id is a fixed prefix followed by the list id, so list 3 gives
            // "equipment_status_short_3".
            Assert.Equal("equipment_status_short_3", EquipmentListStatusShortHelper.FormatStringId(3));
        }

        // A room data sheet's description field is named in text, as its settings page names it.
        [Fact]
        public void A_description_field_takes_a_text_name()
        {
            var name = new RoomTemplateCoreFieldMapper().GetProperty(f => f.Name);

            // The discarded out value is not checked; only that a plain string is accepted for the
            // Name field.
            Assert.True(name.CanAssignData("Walls", out _));
        }

        // The rights checks behind every command and read-only rule: lower levels grant more.
        [Fact]
        public void Permission_levels_grant_write_limited_and_read_rights_in_order()
        {
            Assert.True(PermissionLevel.Write.HasWritePermission());
            Assert.False(PermissionLevel.Limited.HasWritePermission());
            Assert.True(PermissionLevel.Limited.HasLimitedPermission());
            Assert.False(PermissionLevel.Read.HasLimitedPermission());
            Assert.True(PermissionLevel.Read.HasReadPermission());
            // Write passes a Limited threshold while Read fails it, which fixes the order Write,
            // then Limited, then Read.
            Assert.True(PermissionLevel.Write.HasAtLeast(PermissionLevel.Limited));
            Assert.False(PermissionLevel.Read.HasAtLeast(PermissionLevel.Limited));
        }

        [Fact]
        public void No_rights_and_unset_levels_grant_nothing()
        {
            // None and Error behave alike: neither reaches Read, and both count as no permission.
            foreach (var level in new[] { PermissionLevel.None, PermissionLevel.Error })
            {
                Assert.False(level.HasReadPermission());
                Assert.False(level.HasAtLeast(PermissionLevel.Read));
                Assert.True(level.HasNoPermission());
            }

            // None and Read are both read-only, while Limited can already edit.
            Assert.True(PermissionLevel.None.IsReadOnly());
            Assert.True(PermissionLevel.Read.IsReadOnly());
            Assert.False(PermissionLevel.Limited.IsReadOnly());
        }

        // A user with read-only system rights can't edit a system.
        [Fact]
        public void A_system_is_read_only_to_a_user_with_read_rights()
        {
            // The data reader and the last argument are null, so this check builds no database
            // access.
            var reader = new User("reader", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 3, true, false, new System.Security.SecureString(), null, null);

            Assert.True(new global::Domain.System().IsReadOnly(reader));
        }

        // The room data view filters: replaced elements show at once, and a copy hides the flags
        // the original excludes.
        [Fact]
        public void View_filters_show_replaced_elements_and_copies_keep_the_excluded_flags()
        {
            var wall = new RdsViewFilterElement { FlagNumber = "10", GroupNumber = "10", GroupElementNumber = "10" };
            // The two elements differ only in FlagNumber, 10 against 11, so filtering flag "11"
            // hides floor and nothing else.
            var floor = new RdsViewFilterElement { FlagNumber = "11", GroupNumber = "10", GroupElementNumber = "10" };
            var filters = new ViewFilterCollection();
            filters.AddViewFilter(new RdsViewFilter("Walls", new[] { wall }, false, false));
            Assert.Same(wall, Assert.Single(filters.FilterElements));
            // Replacing swaps the whole element set, so wall is gone and floor is the single
            // element left.
            filters.ReplaceFilterElements(new[] { floor });
            Assert.Same(floor, Assert.Single(filters.FilterElements));

            // The flags are set after the elements, and both the collection and its copy then
            // exclude floor.
            filters.FilteredFlagNumbers = new[] { "11" };
            Assert.False(filters.CreateCopy().IsElementIncluded(floor));
            Assert.False(filters.IsElementIncluded(floor));
            // A plain ViewFilter and an RdsViewFilter each carry the excluded flags into their
            // copies.
            Assert.False(new ViewFilter("Floors", new[] { floor }) { FilteredFlagNumbers = new[] { "11" } }.CreateCopy().IsElementIncluded(floor));
            Assert.False(new RdsViewFilter("Floors", new[] { floor }, false, false) { FilteredFlagNumbers = new[] { "11" } }.CreateCopy().IsElementIncluded(floor));
        }

        [Fact]
        public void Stored_rights_become_levels_unset_takes_the_default_and_unknown_means_none()
        {
            // Stored value 2 maps to Limited.
            Assert.Equal(PermissionLevel.Limited, PermissionLevelExtensions.ToPermissionLevel(2));
            // Zero counts as unset and takes the given default.
            Assert.Equal(PermissionLevel.Read, PermissionLevelExtensions.ToPermissionLevel(0, PermissionLevel.Read));
            Assert.Equal(PermissionLevel.None, PermissionLevelExtensions.ToPermissionLevel(0));
            // A value outside the known levels, such as 9, becomes None rather than throwing.
            Assert.Equal(PermissionLevel.None, PermissionLevelExtensions.ToPermissionLevel(9));
        }

        // The list filter pane: one active condition per attribute id, ids compared without case.
        [Fact]
        public void FilterConditionManager_keeps_one_condition_per_attribute_id()
        {
            var manager = new FilterConditionManager();
            var first = new NumberCondition("room_no");
            // Differs from first only in case, so it replaces first under the same key instead of
            // adding a second entry.
            var second = new NumberCondition("ROOM_NO");

            manager.AddFilter(first, 1);
            manager.AddFilter(second, 2);
            Assert.Same(second, Assert.Single(manager.ActiveFilters.Values));
            // The value 2 reached the condition through SetValue when it was added.
            Assert.Equal(2, second.Value);

            // A value the condition rejects leaves the active set as it was.
            Assert.Throws<InvalidCastException>(() => manager.AddFilter(new NumberCondition("area"), "large"));
            Assert.False(manager.ActiveFilters.ContainsKey("area"));

            // Clearing through first removes second, because the lookup key compares ids without
            // case.
            manager.ClearFilter(first);
            Assert.Empty(manager.ActiveFilters);
        }

        private sealed class NumberCondition : FilterCondition
        {
            /// <summary>
            /// The string id is used for both of the first two base arguments, and int is declared
            /// as the value type.
            /// </summary>
            public NumberCondition(string stringId) : base(stringId, stringId, typeof(int))
            {
            }

            public int Value { get; private set; }

            public override FilterConditionOperator Operator => FilterConditionOperator.Equals;

            public override void SetValue(object value)
            {
                // The unboxing cast throws InvalidCastException for anything but a boxed int, such
                // as the string "large".
                Value = (int)value;
            }
        }

        // Search/filter editor: the conditions offered follow the attribute's kind. Every
        // numeric kind compares; a foreign key is compared as the kind it is stored as; dates
        // compare before/after; the rest is text.
        [Fact]
        public void Search_conditions_follow_the_kind_of_the_attribute()
        {
            // Reduces the offered conditions to their indices so whole sequences can be compared.
            ConditionIndex[] For(global::Infrastructure.AttributeType type) => ConditionFactory.For(type).Select(c => c.Index).ToArray();
            var numeric = new[] { ConditionIndex.LessThan, ConditionIndex.MoreThan, ConditionIndex.Equals };

            Assert.Equal(numeric, For(new global::Infrastructure.AttributeType(global::Infrastructure.AttributeDataType.Area)));
            Assert.Equal(numeric, For(new global::Infrastructure.AttributeType(global::Infrastructure.AttributeDataType.Currency)));
            // A foreign key id is offered the same numeric comparisons as area and currency.
            Assert.Equal(numeric, For(new global::Infrastructure.AttributeType(global::Infrastructure.AttributeDataType.ForeignKeyId)));
            // A foreign key stored as text is offered text conditions, with Contains first.
            Assert.Equal(ConditionIndex.Contains, For(new global::Infrastructure.AttributeType(global::Infrastructure.AttributeStorageType.Text, global::Infrastructure.AttributeDataType.ForeignKey)).First());
            Assert.Equal(ConditionIndex.SearchBefore, For(global::Infrastructure.AttributeType.DateTime).First());
            Assert.Equal(new[] { ConditionIndex.EqualsBool }, For(new global::Infrastructure.AttributeType(global::Infrastructure.AttributeDataType.Logic)));
            // A binary-stored foreign key has no condition set, and asking for one throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => For(new global::Infrastructure.AttributeType(global::Infrastructure.AttributeStorageType.Binary, global::Infrastructure.AttributeDataType.ForeignKey)));
        }
    }
}
