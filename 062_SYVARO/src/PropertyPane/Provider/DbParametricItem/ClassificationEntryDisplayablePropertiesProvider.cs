/*
 * Describes a ClassificationEntry for the property pane, read-only for any user whose AdmRights
 * are not 1. The title prefixes the entry's CodeAndName with its type's name when a type is set.
 * Only labelled mapper properties are shown, and the "no_systems" and "no_articles" fields are
 * kept only when the entry's type is a system or an item classification respectively.
 */
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using System.Collections.Generic;
using System.Linq;
using DbParametricItemDisplayablePropertiesProvider = Frontend.Controls.WPF.Property.DbParametricItemDisplayablePropertiesProvider<Domain.ClassificationEntry>;

namespace SYVARO.PropertyPane.Provider.DbParametricItem
{
    public class ClassificationEntryDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider
    {
        public ClassificationEntryDisplayablePropertiesProvider(ClassificationEntry forItem)
            : base(forItem, new SqlExecuter())
        {
        }

        public override bool IsReadOnly
        {
            // Only AdmRights equal to 1 allow editing.
            get { return ProjectBase.CurrentInstance.CurrentUser.AdmRights != 1; }
        }

        public override object Icon
        {
            get { return IconManager.GetClassificationImage("Classification32"); }
        }

        public override string Label
        {
            // E.g. type "Colour" and entry "01 Red" give "Colour: 01 Red"; with no type only "01
            // Red" is shown.
            get { return (Item.ClassificationType != null ? Item.ClassificationType.Name + ": " : string.Empty) + Item.CodeAndName; }
        }

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(ItemPropertyMapper<ClassificationEntry> mapper)
        {
            // Properties without a label are left out of the pane.
            IList<AttributeDefinition> propertyDefinitions = mapper.GetAllProperties().Where(def => !string.IsNullOrEmpty(def.Label)).ToList();

            // An entry without a classification type shows neither field, as the Label getter
            // also allows a missing type.
            if (!(Item.ClassificationType?.IsSystemClassification ?? false))
            {
                // Kept only for types that are system classifications.
                propertyDefinitions = propertyDefinitions.Where(x => x.StringId != "no_systems").ToList();
            }

            if (!(Item.ClassificationType?.IsItemClassification ?? false))
            {
                // Kept only for types that are item classifications.
                propertyDefinitions = propertyDefinitions.Where(x => x.StringId != "no_articles").ToList();
            }

            return propertyDefinitions;
        }
    }
}
