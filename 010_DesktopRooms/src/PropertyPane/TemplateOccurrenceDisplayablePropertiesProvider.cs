/*
 * Builds what the property pane shows for a TemplateOccurrence and refuses to save it when it is
 * read-only. The grouped view has one general group. The flat definition list appends four
 * created/updated definitions after that group's rows, and SubTitle formats the same four values
 * into two lines. Read-only depends on both the item and the user. Single saves and batch saves
 * both check it before reaching the base class.
 */
namespace Desktop.Rooms.PropertyPane
{
	using System.Collections.Generic;
	using System.Linq;

	using Domain;

	using Frontend.Controls.WPF.Property;
	using Frontend.Infrastructure;
	using Frontend.WPF.Icons;

	using Infrastructure.Data;
	using Infrastructure.Extensions;
	using Infrastructure.ORM;
	using Infrastructure.ORM.Attribute;
	using Infrastructure.ORM.Property.Mapper;
	using Infrastructure.Property.Model;
	using Languages;

	public class TemplateOccurrenceDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<TemplateOccurrence>
	{
		private readonly IIconHelper iconHelper;

		private readonly IUserPermission user;

		public TemplateOccurrenceDisplayablePropertiesProvider(
			ISqlExecuterWithParams executer,
			IIconHelper iconHelper,
			IUserPermission user,
			IItemPropertyMapperFactory itemPropertyMapperFactory):base(executer, itemPropertyMapperFactory)
		{
			this.iconHelper = iconHelper;
			this.user = user;
		}

		public override object Icon => this.iconHelper.GetIcon("OccurrenceInRoomTemplateIcon");

		public override string SubTitle
		{
			get
			{
				// The cast assumes the legacy factory returns a TemplateOccurrencePropertyMapper
				// for this type; any other mapper type throws InvalidCastException here.
				var mapper = (TemplateOccurrencePropertyMapper)LegacyItemPropertyMapperFactory.Create<TemplateOccurrence>();
				var createdPropertyDefinition = mapper.CreatedProperty;
				var createdByPropertyDefinition = mapper.CreatedByProperty;
				var updatedPropertyDefinition = mapper.UpdatedProperty;
				var updatedByPropertyDefinition = mapper.UpdatedByProperty;

				// If even one of the four audit attributes is absent, the subtitle is empty rather
				// than partly filled.
				if (!this.Item.HasAttribute(createdPropertyDefinition)
					|| !this.Item.HasAttribute(createdByPropertyDefinition)
					|| !this.Item.HasAttribute(updatedPropertyDefinition)
					|| !this.Item.HasAttribute(updatedByPropertyDefinition))
				{
					return string.Empty;
				}

				// This produces two lines, for example the created text, then the created value
				// and created-by value, a newline, then the updated text with its two values.
				return "{0} {1} {2}\n{3} {4} {5}".FormatWith(
					Language.GetLang("LANG_CREATED"),
					this.Item.GetValue(createdPropertyDefinition),
					this.Item.GetValue(createdByPropertyDefinition),
					Language.GetLang("LANG_UPDATED"),
					this.Item.GetValue(updatedPropertyDefinition),
					this.Item.GetValue(updatedByPropertyDefinition));
			}
		}

		public override bool IsReadOnly => this.Item.IsReadOnly(this.user);

		public override string Label => this.Item.Label;

		/// <summary>
		/// When the item is read-only, base.Save is never called and false is returned.
		/// </summary>
		public override bool Save() => !this.IsReadOnly && base.Save();

		public override bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers)
		{
			// Every provider in the batch must be of this type or the cast throws. A single
			// read-only item blocks the whole batch, so nothing is saved.
			if (providers.Cast<TemplateOccurrenceDisplayablePropertiesProvider>().Any(i => i.IsReadOnly))
			{
				return false;
			}

			return base.SaveMultiple(providers);
		}

		public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
		{
			var mapper = LegacyItemPropertyMapperFactory.Create<TemplateOccurrence>();
			var templateOccurrencePropertyMapper = (TemplateOccurrencePropertyMapper)mapper;

			// The audit definitions are appended after the grouped rows, so they are in the flat
			// list but in no group.
			var descriptions = this.GetDisplayablePropertiesGroupCollection(mapper)
				.Definitions.ToList();
			descriptions.Add(templateOccurrencePropertyMapper.CreatedByProperty);
			descriptions.Add(templateOccurrencePropertyMapper.CreatedProperty);
			descriptions.Add(templateOccurrencePropertyMapper.UpdatedByProperty);
			descriptions.Add(templateOccurrencePropertyMapper.UpdatedProperty);

			return descriptions;
		}

		public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(IItemPropertyMapper<TemplateOccurrence> propertyMapper)
			=> this.BuildGroupCollection(propertyMapper);

		private IDisplayablePropertiesGroupCollection BuildGroupCollection(IItemPropertyMapper<TemplateOccurrence> mapper)
		{
			var allGroups = new DisplayablePropertiesGroupCollection();
			var generalGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
			generalGroup.AddRow(mapper.GetProperty(x => x.Quantity));
			generalGroup.AddRow(mapper.GetProperty(x => x.Priority));
			generalGroup.AddRow(mapper.GetProperty(x => x.Owner));
			var commentDefinition = mapper.GetProperty(x => x.Comment);
			// The comment row's control type is overridden to Text before it is added.
			commentDefinition.OverrideControlType(ControlType.Text);
			generalGroup.AddRow(commentDefinition);

			allGroups.AddGroup(generalGroup);

			return allGroups;
		}
	}
}
