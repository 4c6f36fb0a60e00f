/*
 * Implements the new child item action. It is available only when exactly one saved item is
 * selected and the user may edit it. The new item is built from the parent's freshly reloaded core
 * data, completed by the user in the property dialog with the new-item data provider and
 * validator, and saved through the mediator's Add action. Before copying, the parent is reloaded
 * from the database with its level, budget group and, when shown, NKKN group, so the child gets
 * current values.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Articles.Dialogs.AddItem;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using IArticleDisplayablePropertyMapperSettings = Domain.Services.IArticleDisplayablePropertyMapperSettings;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// Creates a child of the one selected item: the new item starts as a copy of the parent's core
    /// data (name, BIM id, level, responsibility, budget group, NKKN group where shown, flags and
    /// classification entries), is edited in the new-item dialog and selected once saved.
    /// </summary>
    public class CreateChildArticleCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuterWithParams executer;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;
        private readonly IArticleDisplayablePropertyMapperSettings settings;
        private readonly IArticlePropertyMapperSettings mapperSettings;

        public CreateChildArticleCommand(Mediator scope, IUserPermission userPermission, ISqlExecuterWithParams executer,
            IDbItemBuilderFactory builderFactory, IItemPropertyMapperFactory propertyMapperFactory,
            IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory, IArticleDisplayablePropertyMapperSettings settings,
            IArticlePropertyMapperSettings mapperSettings)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.executer = executer;
            this.builderFactory = builderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;
            this.settings = settings;
            this.mapperSettings = mapperSettings;
            // Whether the command is enabled depends only on the selection, so it is re-evaluated
            // whenever the item selection changes.
            RefreshCanExecuteWhenSelectionChange<Article>();
        }

        public override string Title => Language.GetLang("LANG_NEW_CHILD_ARTICLE");

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = Scope.For<Article>().Selection.Get();
            // Requires exactly one saved item whose permission is ReadWrite or stronger; selecting
            // two items, or one unsaved item, disables the command.
            return selection.Count == 1 && !selection.First().IsNew && selection.First().UserPermission <= PermissionLevel.ReadWrite;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() =>
            new IStaticPermissionCheck[] { new HasAtLeastWriteEquipmentPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            var source = Scope.For<Article>().Selection.Get().First();
            var child = new Article();
            CopyCoreFrom(child, source);
            // Parent is set after the copy, so CopyCoreFrom never sees it.
            child.Parent = source;

            var dialog = new PropertyDialog();
            // The dialog's own DataContext is the view model that gets loaded, so the dialog shows
            // this data.
            var viewModel = (PropertyDialogViewModel)dialog.DataContext;
            viewModel.Load(
                new NewArticleDialogDataProvider(child, displayablePropertiesProviderFactory.GetFor(child), userPermission, executer, settings) { Title = Title },
                new ArticlePropertyDialogValidator(propertyMapperFactory.Get<Article>(), DbItemMapperManager.GetInstance<Article>()));

            // A cancelled dialog returns before any save, and the child is never persisted.
            if (!new WpfUtilWrapper().ShowDialog(dialog, viewModel))
                return;

            var persister = new DbItemPersisterBase<Article>(DbItemMapperManager.GetInstance<Article>(), executer);
            // Add.Execute runs the persister for the child; only when it succeeds is the item pane
            // focused and the child selected.
            if (Scope.For<Article>().Add.Execute(new[] { child }, a => persister.Save(a)))
            {
                Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(Article)), typeof(Article));
                Scope.For<Article>().Selection.Set(child);
            }
        }

        /// <summary>
        /// Fills article from parent: the first argument is the new item and the second is the
        /// source.
        /// </summary>
        private void CopyCoreFrom(Article article, Article parent)
        {
            var builder = builderFactory.Get<Article>().Including(x => x.Level).Including(x => x.BudgetGroup);
            if (mapperSettings.ShowNkknProperties)
            {
                builder.Including(x => x.NkknGroup);
            }
            // Reloads parent with the included references, so they are filled before they are
            // copied.
            builder.Reload(parent);

            article.Name = parent.Name;
            article.BimId = parent.BimId;
            // The child starts with the parent's permission level.
            article.UserPermission = parent.UserPermission;
            article.Level = parent.Level;
            article.Responsibility = parent.Responsibility;
            article.BudgetGroup = parent.BudgetGroup;
            // Copied even when the NKKN group was not part of the reload; in that case it carries
            // whatever the parent instance already held.
            article.NkknGroup = parent.NkknGroup;
            article.ToBeModeled = parent.ToBeModeled;
            article.Ase = parent.Ase;

            // The parent's classification entries, read by parameter.
            var classificationBuilder = builderFactory.Get<ClassificationEntry>();
            // Loads, with the default attribute set, the entries whose ids are linked to the
            // parent in article_classification. An empty result gives the child an empty list.
            article.ClassificationEntries = classificationBuilder.GetItems(
                classificationBuilder.GetDefaultAttributeDefinitions(),
                new DbFilter("id in (SELECT ac.classification_entry_id FROM article_classification ac where ac.article_id = :article_id)",
                    new KeyValuePair<string, object>("article_id", parent.Id))).ToList();
        }
    }
}
