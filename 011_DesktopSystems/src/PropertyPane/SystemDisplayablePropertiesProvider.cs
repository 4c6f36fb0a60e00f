/*
 * Supplies the property-pane icon, caption, read-only flag and attribute list for a system item.
 * The attribute list starts from every mapped property, minus Id and any property without a label,
 * with the value attributes placed first. Users without system read rights get only those value
 * attributes. Everyone else also gets a system-component command attribute and one command
 * attribute per system classification type. All remaining non-select attributes follow after
 * these.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Systems.Commands;
using Desktop.Systems.Commands;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Systems.PropertyPane
{
    public class SystemDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Domain.System>
    {
        public SystemDisplayablePropertiesProvider(
            ISqlExecuterWithParams executer,
            IIconHelper iconHelper,
            IItemCache itemCache,
            IDbItemMapper<Domain.System> itemMapper,
            ICommandFactory commandFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IUserPermission userPermission)
            : base(executer, itemPropertyMapperFactory)
        {
            this.iconHelper = iconHelper;
            this.itemCache = itemCache;
            this.itemMapper = itemMapper;
            this.commandFactory = commandFactory;
            this.userPermission = userPermission;
        }

        public override object Icon => iconHelper.GetIcon("SystemIcon");
        /// <summary>
        /// Read-only is decided per item against the current user's permissions.
        /// </summary>
        public override bool IsReadOnly => Item.IsReadOnly(userPermission);

        /// <summary>
        /// For number 12 and name "Pump" this gives the localised system caption followed by ": 12
        /// - Pump".
        /// </summary>
        public override string Label => Language.GetLang("LANG_SYSTEM") + ": " + Item.Number + " - " + Item.Name;

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<Domain.System> propertyMapper)
        {
            var attributes = propertyMapper.GetAllProperties().CopyList();

            var numberProperty = propertyMapper.GetDbProperty(x => x.Id);
            // Id is taken out of the working list, so it never appears in the pane.
            attributes.Remove(numberProperty);

            //remove properties without label
            attributes = attributes.Where(p => !string.IsNullOrEmpty(p.Label)).ToList();

            // Value attributes lead the result, and everything added afterwards follows them in
            // order.
            var displayableAttributes = attributes.Where(a => a is DbValueAttributeDefinition).ToList();

            // Without system read rights the pane stops at plain value attributes, with no command
            // or classification entries.
            if (!userPermission.SystemRights.HasReadPermission())
            {
                return displayableAttributes;
            }

            displayableAttributes.Add(DisplayablePropertyBuilder.GetCommandAttribute<Occurrence>(
                                            x => x.SystemComponent,
                                            propertyMapper,
                                            Language.GetLang("LANG_SYSTEM_COMPONENT"),
                                            Language.GetLang("LANG_GENERAL_MARKS"),
                                            commandFactory.Create<SetSystemComponentCommand>(c => c.System = Item),
                                            x => x.ClassificationNumber));

            // This override is applied to the mapper itself and runs only past the permission
            // check.
            propertyMapper.GetProperty(x => x.Description).OverrideControlType(ControlType.Text);

            // Only classification types flagged as system classifications get an entry, in the
            // order the item cache returns them.
            foreach (var classificationType in itemCache.Items<ClassificationType>().Where(x => x.IsSystemClassification))
            {
                if (classificationType.IsNumberGiving)
                {
                    // A number-giving type is left out once the system already has a related
                    // system component.
                    if (itemMapper.GetRelation(x => x.SystemComponent).HasRelatedObjectFor(Item))
                        continue;
                }

                var command = commandFactory.Create<SetSystemClassificationCommand>(c => c.ClassificationType = classificationType);
                // Number-giving wins over status, so a type flagged as both is filed under coding,
                // while a type with neither flag is filed under classification.
                string categoryLabel = classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : classificationType.IsStatus ? Language.GetLang("LANG_STATUS") : Language.GetLang("LANG_CLASSIFICATION");
                var classificationAttribute = DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(classificationType, propertyMapper, classificationType.Name, categoryLabel, command, classification => classification.DisplayValue);
                displayableAttributes.Add(classificationAttribute);
            }

            // Select attributes are dropped from the remainder, and the remainder still contains
            // the value attributes added earlier.
            attributes = attributes.Where(p => !(p is DbSelectAttributeDefinition)).ToList();

            // AddRangeUnique is what keeps those value attributes from appearing twice.
            displayableAttributes.AddRangeUnique(attributes);

            return displayableAttributes;
        }

        private readonly IIconHelper iconHelper;
        private readonly IItemCache itemCache;
        private readonly IDbItemMapper<Domain.System> itemMapper;
        private readonly ICommandFactory commandFactory;
        private readonly IUserPermission userPermission;
    }
}
