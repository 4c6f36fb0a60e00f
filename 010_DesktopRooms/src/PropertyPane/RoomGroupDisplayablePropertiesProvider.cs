/*
 * Builds what the property pane shows for a RoomGroup: an icon, a label, the read-only state and
 * grouped rows of stored and computed properties. GetDisplayablePropertiesGroupCollection always
 * adds a general group, and adds planned, programmed and designed area groups only when the item's
 * group type enables areas. GetDisplayablePropertyDefinitions flattens that same collection into
 * one list. Both read this.Item, so an item must be assigned before either is called. The
 * read-only state comes from the user's room permission alone, not from the item.
 */
namespace Desktop.Rooms.PropertyPane
{
	using System.Collections.Generic;
	using System.Linq;

	using Desktop.Common.Commands.StaticRules;

	using Domain;

	using Frontend.Controls.WPF.Property;
	using Frontend.Infrastructure;
	using Frontend.WPF.Icons;

	using Infrastructure.Data;
	using Infrastructure.ORM;
	using Infrastructure.ORM.Attribute;
	using Infrastructure.ORM.Property.Mapper;
	using Infrastructure.Property.Model;
	using Languages;

	public class RoomGroupDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<RoomGroup>
	{
		private readonly IIconHelper iconHelper;

		private readonly IUserPermission userPermission;

		public RoomGroupDisplayablePropertiesProvider(
			ISqlExecuterWithParams executer,
			IIconHelper iconHelper,
			IUserPermission userPermission,
			IItemPropertyMapperFactory itemPropertyMapperFactory) : base(executer, itemPropertyMapperFactory)
		{
			this.iconHelper = iconHelper;
			this.userPermission = userPermission;
		}

		public override object Icon => this.iconHelper.GetIcon("ClassificationIcon");

		/// <summary>
		/// A new permission rule is built on every read, so a permission change takes effect the
		/// next time the pane asks, and every room group is locked alike for a user without write
		/// access.
		/// </summary>
		public override bool IsReadOnly => !new HasAtLeastWriteRoomPermission(this.userPermission).HasPermission;

		/// <summary>
		/// A null or empty name yields string.Empty, so the label is never null.
		/// </summary>
		public override string Label => string.IsNullOrEmpty(this.Item.Name) ? string.Empty : this.Item.Name;

		public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
		{
			// The list is rebuilt on every call and keeps group order, then row order within each
			// group.
			return this.GetDisplayablePropertiesGroupCollection().Definitions.ToList();
		}

		public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection()
		{
			// The mapper comes from the static legacy factory, not from the
			// itemPropertyMapperFactory passed to the constructor.
			var mapper = LegacyItemPropertyMapperFactory.Create<RoomGroup>();
			var allGroups = new DisplayablePropertiesGroupCollection();

			var generalGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
			generalGroup.AddRow(mapper.GetProperty(x => x.Name).AsText());
			generalGroup.AddRow(mapper.GetProperty(x => x.Description));
			generalGroup.AddRow(mapper.GetProperty(x => x.Color));
			generalGroup.AddRow(mapper.GetProperty(x => x.ClassificationReference));
			// Room count has no member expression on RoomGroup here, so it is fetched from the
			// mapper by its property id.
			generalGroup.AddRow(mapper.GetPropertyRecursiveById(RoomGroupPropertyMapper.RoomCountPropertyId));
			allGroups.AddGroup(generalGroup);

			// When areas are disabled, the collection returned holds only the general group.
			if (this.Item.GroupType.EnableAreas)
			{
				var plannedAreasGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_PLANNED_AREAS"));
				var plannedGrossAreaPropertyDefinition = mapper.GetProperty(x => x.PlannedGrossArea);
				// The proxy keeps the mapped definition but replaces its label, commits edits on
				// lost focus and fixes the width at 120. For a group named "Lab" the label is the
				// translated text, a space, "Lab" and a trailing space.
				plannedAreasGroup.AddRow(
					new DisplayablePropertiesRow(
						new DisplayableAttributeDefinitionProxy(plannedGrossAreaPropertyDefinition)
							{
								Label = Language.GetLang("LANG_PLANNED_GROSS_AREA") + " " + this.Item.Name + " ",
								ValueUpdateBehavior = ValueUpdateBehavior.LostFocus,
								Width = 120
							}));
				var plannedGrossNetFactorPropertyDefinition = mapper.GetProperty(x => x.PlannedGrossNetFactor);
				plannedAreasGroup.AddRow(
					new DisplayablePropertiesRow(
						new DisplayableAttributeDefinitionProxy(plannedGrossNetFactorPropertyDefinition)
							{
								Label = Language.GetLang("LANG_PLANNED_GROSS_NET_FACTOR") + " " + this.Item.Name + " ",
								ValueUpdateBehavior = ValueUpdateBehavior.LostFocus,
								Width = 120
							}));

				// The computed programmed gross area is fetched by id, like room count, but is
				// still wrapped in a proxy so its label can be customised.
				var programmedGrossAreaPropertyDefinition =
					mapper.GetPropertyRecursiveById(RoomGroupPropertyMapper.ComputedProgrammedGrossAreaPropertyId);
				plannedAreasGroup.AddRow(
					new DisplayablePropertiesRow(
						new DisplayableAttributeDefinitionProxy(programmedGrossAreaPropertyDefinition)
							{
								Label = Language.GetLang("LANG_PROGRAMMED") + " " + this.Item.GroupType.Name + " " + Language.GetLang("LANG_GROSS_AREA") + " " + Language.GetLang("LANG_IN") + " " + this.Item.Name,
								ValueUpdateBehavior = ValueUpdateBehavior.LostFocus,
								Width = 120
							}));
				allGroups.AddGroup(plannedAreasGroup);

				var programmedAreasGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_PROGRAMMED_AREAS"));
				// These computed rows are added without a proxy, so they keep their default labels
				// and settings.
				programmedAreasGroup.AddRow(mapper.GetPropertyRecursiveById(RoomGroupPropertyMapper.ComputedFunctionalGrossAreaPropertyId));
				programmedAreasGroup.AddRow(mapper.GetPropertyRecursiveById(RoomGroupPropertyMapper.ComputedProgrammedNetAreaPropertyId));
				programmedAreasGroup.AddRow(mapper.GetPropertyRecursiveById(RoomGroupPropertyMapper.AverageGrossNetFactorPropertyId));
				allGroups.AddGroup(programmedAreasGroup);

				var designedAreasGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_DESIGNED_AREAS"));
				var designedTotalGrossAreaDefinition = mapper.GetProperty(x => x.DesignedGrossArea);
				// The designed gross area uses the same proxy settings as the planned rows.
				designedAreasGroup.AddRow(
					new DisplayablePropertiesRow(
						new DisplayableAttributeDefinitionProxy(designedTotalGrossAreaDefinition)
							{
								Label = Language.GetLang("LANG_DESIGNED_GROSS_AREA") + " " + this.Item.Name + " ",
								ValueUpdateBehavior = ValueUpdateBehavior.LostFocus,
								Width = 120
							}));
				designedAreasGroup.AddRow(mapper.GetPropertyRecursiveById(RoomGroupPropertyMapper.ComputedDesignedNetAreaPropertyId));
				allGroups.AddGroup(designedAreasGroup);
			}

			return allGroups;
		}
	}
}
