/*
 * Shows an article occurrence as one localized Article group: the number beside a button that
 * opens the article's own property dialog, then the name and the BimId. Only Text-type properties
 * can be editable. The whole item is read-only when no item is set, or when the item reports
 * read-only for the current user permission. The reported attribute definitions come from the
 * displayed properties, so they follow whatever DoBuildDisplayableProperties adds.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Icons;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property;
using Infrastructure.Property.Model;
using Integration.Concepts;
using Languages;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    public abstract class UnlinkedOccurrenceDisplayablePropertiesProvider : LinkedItemDisplayablePropertiesProviderBase<Article>
    {
        private readonly IItemPropertyMapper<Article> mapper;
        private readonly IShowArticlePropertyDialog showArticlePropertyDialog;

        protected UnlinkedOccurrenceDisplayablePropertiesProvider(IItemPropertyMapper<Article> mapper, IDbItemBuilder<Article> itemBuilder, ILinkedItemAttributeConfigurationProvider configProvider, IShowArticlePropertyDialog showArticlePropertyDialog, IIconHelper iconHelper, IUserPermission userPermission, ISyncDirectionIconFactory syncDirectionIconFactory) : base(itemBuilder, syncDirectionIconFactory, configProvider)
        {
            this.mapper = mapper;
            this.showArticlePropertyDialog = showArticlePropertyDialog;
            this.IconHelper = iconHelper;
            this.UserPermission = userPermission;
        }

        public override object Icon => this.IconHelper.GetIcon("OccurrenceIcon");
        
        public override string Label => string.Format(Language.GetLang("LANG_ARTICLE_OCCURRENCE_NO_ROOM"), Item.NumberAndName) ?? "";

        /// <summary>
        /// A missing item gives true through the null-conditional and ??, so nothing is editable
        /// before an item is set.
        /// </summary>
        public override bool IsReadOnly => Item?.IsReadOnly(this.UserPermission) ?? true;

        protected IIconHelper IconHelper { get; }
        protected IUserPermission UserPermission { get; }

        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // A definition whose control type is not Text is always read-only, whatever the base
            // says. A Text definition is read-only only if the base check says so.
            return definition.ControlType != ControlType.Text || base.IsPropertyReadOnly(definition);
        }

        public override IEnumerable<IAttributeDefinition> GetAttributeDefinitions()
        {
            // Keeps only the displayable definitions that wrap an attribute and returns the
            // attribute definitions they wrap.
            return this.GetDisplayablePropertyDefinitions().OfType<IDisplayableAttributeDefinition>().Select(def => def.Definition).AsList();
        }

        protected override IDisplayablePropertiesGroupCollection DoBuildDisplayableProperties()
        {
            DisplayablePropertiesGroupCollection collection = new DisplayablePropertiesGroupCollection();

            DisplayablePropertiesGroup articleGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_ARTICLE"));

            // The command's lambda reads Item and ExternalItem at click time, so the dialog opens
            // for the item that is current then, not the one present when the group was built.
            IDisplayablePropertyDefinition articleNumberNameProperty = new ButtonProperty(mapper.GetProperty(item => item.Name), true)
            {
                Command = new DelegateCommand(guiElement => showArticlePropertyDialog.Show(this.Item, this.ExternalItem)),
                ButtonLabel = Language.GetLang("LANG_OPEN_ARTICLE")
            };

            // The first row pairs the Number property with the open-article button. That button is
            // built over the Name property.
            articleGroup.AddRow(mapper.GetProperty(item => item.Number), articleNumberNameProperty);
            articleGroup.AddRow(mapper.GetProperty(item => item.Name));
            articleGroup.AddRow(mapper.GetProperty(item => item.BimId));

            collection.AddGroup(articleGroup);

            return collection;
        }
    }
}
