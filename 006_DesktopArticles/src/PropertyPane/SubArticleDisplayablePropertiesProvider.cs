/*
 * Supplies property-pane details for sub-articles: an icon, a label, and a read-only state that
 * depends on the current user's permissions. Loading the item's properties is left to the base
 * class, which receives the SQL executer and mapper factory.
 */
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Desktop.Articles.PropertyPane
{
    public class SubArticleDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<SubArticle>
    {
        private readonly IIconHelper iconHelper;
        private readonly IUserPermission user;

        public SubArticleDisplayablePropertiesProvider(ISqlExecuterWithParams executer, IIconHelper iconHelper, IUserPermission user, IItemPropertyMapperFactory itemPropertyMapperFactory) : base(executer, itemPropertyMapperFactory)
        {
            this.iconHelper = iconHelper;
            this.user = user;
        }

        public override object Icon => iconHelper.GetIcon("SubItemIcon");

        /// <summary>
        /// The cast throws InvalidCastException if the current item does not implement
        /// IPermissionCheck.
        /// </summary>
        public override bool IsReadOnly => ((IPermissionCheck)Item).IsReadOnly(user);

        public override string Label => string.Format(Language.GetLang("LANG_SUB_ARTICLE"));
    }
}
