/*
 * Describes a Firm for the property pane: firm icon, a localized company prefix plus Name as
 * title, and read-only whenever the user's FirmRights exceed 1. The attribute list is every
 * labelled mapper property plus a parent-firm row. That row is changed through
 * SetParentFirmCommand, which is created with the scope given to the constructor, or
 * Mediator.Instance by default.
 */
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using System.Collections.Generic;
using System.Linq;
using SYVARO.Firms.Commands;
using DbParametricItemDisplayablePropertiesProvider = Frontend.Controls.WPF.Property.DbParametricItemDisplayablePropertiesProvider<Domain.Firm>;

namespace SYVARO.PropertyPane.Provider.DbParametricItem
{
    public class FirmDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider
    {
        /// <summary>
        /// Scope handed to SetParentFirmCommand when the parent-firm row is built.
        /// </summary>
        private readonly Mediator scope;

        public FirmDisplayablePropertiesProvider(Firm forItem)
            : this(Mediator.Instance, forItem)
        {
        }

        public FirmDisplayablePropertiesProvider(Mediator scope, Firm forItem)
            : base(forItem, new SqlExecuter())
        {
            this.scope = scope;
        }

        public override object Icon
        {
            get { return IconManager.GetFirmImage("Firm32"); }
        }

        public override bool IsReadOnly
        {
            // Same rule as for contacts: FirmRights above 1 lock the pane.
            get { return (int)ProjectBase.CurrentInstance.CurrentUser.FirmRights > 1; }
        }

        public override string Label
        {
            get { return string.Format("{0}: {1}", Language.GetLang("LANG_COMPANY"), Item.Name); }
        }

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(ItemPropertyMapper<Firm> propertyMapper)
        {
            // Properties without a label are left out of the pane.
            IList<AttributeDefinition> propertyDefinitions = propertyMapper.GetAllProperties().Where(def => !string.IsNullOrEmpty(def.Label)).ToList();

            // The parent firm is appended last, shown by its Name and set through a command rather
            // than typed in.
            propertyDefinitions.Add(
                DisplayablePropertyBuilder.GetCommandAttribute(x => x.ParentFirm, propertyMapper, Language.GetLang("LANG_PARENT_COMPANY"), Language.GetLang("LANG_COMPANY"), new SetParentFirmCommand(scope), x => x.Name)
            );

            return propertyDefinitions;
        }
    }
}
