using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.DynGui.GuiElements;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Articles.PropertyPane
{
    /// <summary>
    /// Property panel of an article level (item group): its title uses the configured group name
    /// for the level's depth. CreateArticleLevelCommand loads it for the new-level dialog.
    /// </summary>
    public class ArticleLevelDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<ArticleLevel>
    {
        private readonly IItemCache itemCache;
        private readonly IUserPermission userPermission;
        private readonly IIconHelper iconHelper;
        private readonly ILegacyDialog legacyDialog;

        public ArticleLevelDisplayablePropertiesProvider(ISqlExecuterWithParams executer, IItemCache itemCache, IUserPermission userPermission, IIconHelper iconHelper, ILegacyDialog legacyDialog, IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(executer, itemPropertyMapperFactory)
        {
            this.itemCache = itemCache;
            this.userPermission = userPermission;
            this.iconHelper = iconHelper;
            this.legacyDialog = legacyDialog;
        }

        public override object Icon => iconHelper.GetIcon("ArticleIcon");

        public override bool IsReadOnly => Item.IsReadOnly(userPermission);

        public override string Label
        {
            get
            {
                // The group name whose Position equals the level's depth; without one the generic
                // article-level text is shown.
                var groupName = itemCache.Items<ArticleGroupName>().FirstOrDefault(g => g.Position == Item.Depth);
                return string.Format("{0}: {1}", groupName != null ? groupName.Name : Language.GetLang("LANG_ARTICLE_LEVEL"), Item.NumberAndName);
            }
        }

        public override IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<ArticleLevel> mapper)
        {
            var attributeDefinitions = new List<AttributeDefinition>
            {
                mapper.GetProperty(x => x.Number),
                mapper.GetProperty(x => x.Name),
            };

            // The view filter type is shown to administrators only.
            if (userPermission.IsAdmin)
            {
                attributeDefinitions.Add(mapper.GetProperty(x => x.ViewFilterType));
            }

            foreach (var classificationType in itemCache.Items<ClassificationType>().Where(x => x.IsItemClassification))
            {
                attributeDefinitions.Add(DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(
                    classificationType,
                    mapper,
                    classificationType.Name,
                    classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
                    new DelegateCommand(guiElement => SetClassification(classificationType, guiElement)),
                    classification => classification.CodeAndName));
            }

            return attributeDefinitions;
        }

        private void SetClassification(ClassificationType classificationType, object guiElement)
        {
            // Choosing a value needs only read permission on classifications; a cancelled choice
            // arrives as null and leaves the button unchanged.
            legacyDialog.ClassificationSingle(classificationType, classification =>
            {
                if (guiElement != null && classification != null)
                    ((GuiElementButton)guiElement).SetCommandResult(classification);
            }, PermissionLevel.ReadPermission);
        }
    }
}
