/*
 * Creates a new article under the currently selected article level through a property dialog, then
 * saves it and selects it. The command is re-evaluated whenever the ArticleLevel selection or its
 * items change. It is enabled only for a saved level with no positive child-level count and
 * suitable equipment rights. Execution builds an Article tied to the level, chooses a
 * responsibility, and loads the dialog with a data provider and a validator. On confirmation, it
 * saves the article through the mediator's Add operation and moves focus and selection to the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Property;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using Languages;
using IArticleDisplayablePropertyMapperSettings = Domain.Services.IArticleDisplayablePropertyMapperSettings;

namespace Desktop.Articles.Commands {
    public class CreateArticleCommand : Common.Commands.DesktopCommand {
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuterWithParams executer;
        /// <summary>
        /// Resolved only inside ExecuteCore, so evaluating CanExecuteCore never forces these
        /// settings to be created.
        /// </summary>
        private readonly Lazy<IArticleDisplayablePropertyMapperSettings> articlePropertyMapperSettings;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;
        private readonly IDbItemMapper<Article> dbItemMapper;

        public CreateArticleCommand(Mediator scope, IUserPermission userPermission, ISqlExecuterWithParams executer,
            Lazy<IArticleDisplayablePropertyMapperSettings> articlePropertyMapperSettings, IItemPropertyMapperFactory propertyMapperFactory,
            IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory, IDbItemMapper<Article> dbItemMapper)
            : base(scope) {
            this.userPermission = userPermission;
            this.executer = executer;
            this.articlePropertyMapperSettings = articlePropertyMapperSettings;
            this.propertyMapperFactory = propertyMapperFactory;
            this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;
            this.dbItemMapper = dbItemMapper;
            // Without these subscriptions the enabled state would not follow changes to the
            // selected level or its data.
            this.RefreshCanExecuteWhenSelectionChange<ArticleLevel>();
            this.RefreshCanExecuteWhenItemChange<ArticleLevel>();
        }

        public override string Title {
            get {
                return Language.GetLang("LANG_NEW_ARTICLE");
            }
        }

        protected override bool CanExecuteCore(object parameter) {
            // Only the first selected level counts, so a multi-selection behaves as if its first
            // item alone were selected.
            ArticleLevel level = this.Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();
            if (level == null || level.IsNew) {
                return false;
            }
            // A level whose child-level count attribute is positive is refused: a count of 3
            // returns false, while 0 or null falls through to the permission check.
            var resetAttribute = new ArticleLevelMapper().GetChildArticleLevelCount();
            if (level.HasAttribute(resetAttribute)) {
                var attribute = level.GetAttribute(resetAttribute);
                if (attribute != null && attribute.IntValue != null && attribute.IntValue > 0) {
                    return false;
                }
            }

            // The result is true only when equipment rights are at or below Write in the enum's
            // ordering.
            return this.userPermission.EquipmentRights <= PermissionLevel.Write;
        }

        protected override void ExecuteCore(object parameter) {
            // The selection is read again here, and a missing level simply ends execution without
            // a message.
            ArticleLevel level = this.Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();
            if (level == null) {
                return;
            }

            IArticleDisplayablePropertyMapperSettings settings = this.articlePropertyMapperSettings.Value;

            // Placeholders are reordered, so with FullNumber "1.2" and Name "Pumps" the title
            // reads "<new-article text> <in text> 1.2-Pumps".
            string title = "{0} {3} {1}-{2}".FormatWith(Language.GetLang("LANG_NEW_ARTICLE"), level.FullNumber, level.Name, Language.GetLang("LANG_IN"));
            var dialog = new PropertyDialog { Title = title };
            var dialogViewModel = (PropertyDialogViewModel)dialog.DataContext;

            Article newArticle = new Article { Level = level, Responsibility = level.Responsibility ?? settings.WritableResponsibilitiesForCurrentUser.FirstOrDefault() };
            // The level's responsibility is kept only when the user holds Write on its code;
            // otherwise the first writable responsibility is used, or null if the user has none.
            if (level.Responsibility != null && this.userPermission.HasResponsibilityPermission(level.Responsibility.Code, PermissionLevel.Write)) {
                newArticle.Responsibility = level.Responsibility;
            } else {
                newArticle.Responsibility = settings.WritableResponsibilitiesForCurrentUser.FirstOrDefault();
            }

            IItemPropertyMapper<Article> newItemMapper = this.propertyMapperFactory.Get<Article>();
            IDisplayablePropertiesProvider dialogPropertiesProvider = this.displayablePropertiesProviderFactory.GetFor(newArticle);

            // The dialog edits newArticle itself through the data provider, and the validator
            // checks the entered values with the property mapper and the Article database mapper.
            dialogViewModel.Load(new NewArticleDialogDataProvider(newArticle, dialogPropertiesProvider, userPermission, executer, settings) { Title = title }, new Desktop.Articles.Dialogs.AddItem.ArticlePropertyDialogValidator(newItemMapper, DbItemMapperManager.GetInstance<Article>()));

            // A cancelled or closed dialog returns here, and the unsaved article is dropped.
            var shown = new WpfUtilWrapper().ShowDialog(dialog, dialogViewModel);
            if (!shown) {
                return;
            }

            var persister = new DbItemPersisterBase<Article>(this.dbItemMapper, this.executer);
            // Add runs the persister for the single-item array; focus and selection move only when
            // it reports success.
            bool added = this.Scope.For<Article>().Add.Execute(new[] { newArticle }, a => persister.Save(a));
            if (added) {
                this.Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(Article)), typeof(Article));
                this.Scope.For<Article>().Selection.Set(newArticle);
            }
        }

        /// <summary>
        /// The static minimum is write equipment permission, separate from the dynamic checks in
        /// CanExecuteCore.
        /// </summary>
        protected override IEnumerable<Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() {
            return new List<Common.Commands.IStaticPermissionCheck> { new HasAtLeastWriteEquipmentPermission(this.userPermission) };
        }
    }
}
