/*
 * Describes how a firm appears in the property pane and which of its properties are shown there.
 * It supplies a company icon and a localized label with the firm name, and the read-only state is
 * decided by the firm against the user's permissions. The attribute list it builds holds labeled
 * properties other than supplier_id, with the postal and street addresses switched to rich text
 * boxes. An extra command attribute for choosing the parent firm is appended at the end. The
 * injected scope, dialog service, persister and builder are held only to construct that
 * parent-firm command.
 */
using Desktop.Common.Firms.Commands;
using Desktop.Common.Firms.Services;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Firms.Providers
{
    public class FirmDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Firm>
    {
        public FirmDisplayablePropertiesProvider(
            ISqlExecuter executer,
            Mediator scope,
            IUserPermission userPermission,
            ICreateFirmDialogService dialogService,
            DbItemPersisterBase<Firm> firmPersister,
            IIconHelper iconHelper,
            DbItemBuilder<Firm> firmBuilder,
            IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(executer, itemPropertyMapperFactory)
        {
            this.scope = scope;
            this.userPermission = userPermission;
            this.dialogService = dialogService;
            this.firmPersister = firmPersister;
            this.iconHelper = iconHelper;
            this.firmBuilder = firmBuilder;
        }

        public override object Icon
        {
            get
            {
                return iconHelper.GetIcon("CompanyIcon");
            }
        }

        public override bool IsReadOnly
        {
            get { return Item.IsReadOnly(userPermission); }
        }

        public override string Label
        {
            get { return Language.GetLang("LANG_COMPANY") + ": " + Item.Name; }
        }

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<Firm> propertyMapper)
        {
            // Filters out unlabeled properties and the supplier_id column. ToList makes a new list
            // that the method can then append to.
            var firmAttributes = propertyMapper.GetAllProperties().Where(prop =>
                !string.IsNullOrEmpty(prop.Label) && prop.StringId != "supplier_id").ToList();

            // The two address definitions are fetched from the mapper so they can be matched
            // against the filtered list with Contains.
            var multilineAttribs = new[]
            {
                propertyMapper.GetProperty(x => x.PostalAddress),
                propertyMapper.GetProperty(x => x.StreetAddress)
            };

            // Only address attributes that survived the label filter are changed, so an address
            // without a label is neither shown nor overridden.
            foreach (var attr in firmAttributes.Where(attr => multilineAttribs.Contains(attr)))
            {
                // The control type is overridden on each matched definition rather than by adding
                // new entries, so the list keeps its length.
                attr.OverrideControlType(Infrastructure.Property.Model.ControlType.RichTextBox);
            }

            // The parent-firm attribute is appended last. It is built on the ParentFirm property,
            // captioned as parent company and company, and displays the parent's Name. Its
            // SetParentFirmCommand receives the main window as a lambda, so the window is read
            // when the command calls it, not while the list is built.
            firmAttributes.Add(
                DisplayablePropertyBuilder.GetCommandAttribute
                    (x => x.ParentFirm,
                        propertyMapper,
                        Language.GetLang("LANG_PARENT_COMPANY"),
                        Language.GetLang("LANG_COMPANY"),
                        new SetParentFirmCommand(scope, () => Frontend.Infrastructure.GaltenixClient.Current.MainWindow, firmBuilder, dialogService,
                            firmPersister, userPermission),
                        x => x.Name)
            );

            return firmAttributes;
        }

        private readonly Mediator scope;
        private readonly IUserPermission userPermission;
        private readonly ICreateFirmDialogService dialogService;
        private readonly DbItemPersisterBase<Firm> firmPersister;
        private readonly IIconHelper iconHelper;
        private readonly DbItemBuilder<Firm> firmBuilder;
    }
}
