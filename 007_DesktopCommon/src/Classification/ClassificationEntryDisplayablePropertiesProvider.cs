/*
 * Supplies the property-pane view of one classification entry: read-only state from the user's
 * permissions, a fixed icon, a label prefixed with the classification type's name, and an
 * attribute list filtered by that type's flags. Attributes without a label are dropped. Three
 * type-specific attributes appear only when the entry's type enables them.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;

namespace Desktop.Common.Classification
{
    public class ClassificationEntryDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<ClassificationEntry>
    {
        private readonly IIconHelper iconHelper;
        private readonly IUserPermission userPermission;

        public ClassificationEntryDisplayablePropertiesProvider(ISqlExecuterWithParams executer, IIconHelper iconHelper, IUserPermission userPermission, IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(executer, itemPropertyMapperFactory)
        {
            this.iconHelper = iconHelper;
            this.userPermission = userPermission;
        }

        public override bool IsReadOnly => Item.IsReadOnly(userPermission);

        public override object Icon => iconHelper.GetIcon("ClassificationIcon");

        /// <summary>
        /// Without a classification type the label is just CodeAndName. With a type named "Color"
        /// and CodeAndName "01 Red", it reads "Color: 01 Red".
        /// </summary>
        public override string Label => (Item.ClassificationType != null ? Item.ClassificationType.Name + ": " : string.Empty) + Item.CodeAndName;

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<ClassificationEntry> propertyMapper)
        {
            var enumerable = propertyMapper.GetAllProperties().Where(def => !string.IsNullOrEmpty(def.Label));

            // A null classification type counts as false for each flag, so all three optional
            // attributes are hidden for an entry without a type.
            if (!(Item.ClassificationType?.IsSystemClassification ?? false))
            {
                enumerable = enumerable.Where(x => x.StringId != "no_systems");
            }

            if (!(Item.ClassificationType?.IsItemClassification ?? false))
            {
                enumerable = enumerable.Where(x => x.StringId != "no_articles");
            }

            if (!(Item.ClassificationType?.HasDueDate ?? false))
            {
                enumerable = enumerable.Where(x => x.StringId != "due_date");
            }

            // The description attribute is switched to a memo control with height 5. The overrides
            // are applied to the definition objects themselves rather than to copies.
            foreach (var attributeDefinition in enumerable)
            {
                if (attributeDefinition.StringId == "description")
                {
                    attributeDefinition.OverrideControlType(ControlType.Memo);
                    attributeDefinition.OverrideHeight(5);
                }
            }

            return enumerable.ToList();
        }
    }
}
