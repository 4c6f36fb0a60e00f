/*
 * Describes how a firm contact appears in the property pane: a fixed user icon, and a label made
 * of the localized contact-person caption and the contact's full name. Whether it is read-only is
 * decided by the contact against the current user's permissions. The pane's attribute list is
 * narrowed from the mapper's full property set.
 */
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Firms.Providers
{
    public class FirmContactDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<FirmContact>
    {
        public FirmContactDisplayablePropertiesProvider(
            ISqlExecuter executer,
            IIconHelper iconHelper,
            IUserPermission user,
            IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(executer, itemPropertyMapperFactory)
        {
            this.iconHelper = iconHelper;
            this.user = user;
        }

        public override object Icon
        {
            get
            {
                return iconHelper.GetIcon("UserIcon");
            }
        }

        public override bool IsReadOnly
        {
            get { return Item.IsReadOnly(user); }
        }

        public override string Label
        {
            get { return Language.GetLang("LANG_CONTACT_PERSON") + ": " + Item.FullName; }
        }

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<FirmContact> propertyMapper)
        {
            // Keeps only attributes with a non-empty label and drops the one whose StringId is
            // "id", so unlabeled properties and the identifier never reach the pane. Equals is
            // case-sensitive, so a StringId of "ID" would stay.
            return propertyMapper.GetAllProperties().Where(def => !string.IsNullOrEmpty(def.Label) && !def.StringId.Equals("id")).ToList();
        }

        private readonly IIconHelper iconHelper;
        private readonly IUserPermission user;
    }
}
