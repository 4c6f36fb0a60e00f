/*
 * Creates a new article whose Parent is the single selected article, with values prefilled from
 * it. CanExecute requires exactly one saved selected article whose permission is at most
 * ReadWrite. Execute first reloads the source with its related Level and BudgetGroup, plus
 * NkknGroup when that preference is on. It then copies core fields and classification entries into
 * a fresh Article, links the source as its Parent, and shows the property dialog. On confirmation
 * it saves the article, then announces it, focuses the pane and selects it.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using SYVARO.Articles.ViewModels;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Article = Domain.Article;
using DbFilter = Infrastructure.ORM.DbFilter;
using PermissionSet = Domain.PermissionLevel;

namespace SYVARO.Articles.Commands
{
    public class CreateChildArticleCommand : MidafenCommand
    {
        public CreateChildArticleCommand(Mediator scope): base(scope) { }

        public override string Title => Language.GetLang("LANG_NEW_CHILD_ARTICLE");

        public override bool CanExecute(object parameter)
        {
            // Count() != 1 rejects both an empty selection and a multiple selection.
            if (this.Scope.For<Article>().Selection.Get().Count() != 1)
            {
                return false;
            }

            var source = this.Scope.For<Article>().Selection.Get().First();

            // An unsaved source has no database row yet, which CopyCoreFrom's reload and its
            // classification query depend on.
            if (source.IsNew)
            {
                return false;
            }

            return source.UserPermission <= PermissionSet.ReadWrite;
        }

        public override void Execute(object parameter)
        {
            // The local named parent holds the new article, while source is the selected article
            // that becomes its parent.
            var source = this.Scope.For<Article>().Selection.Get().First();
            var parent = new Article();
            // CopyCoreFrom does not touch Parent, so the assignment below is what links the new
            // article under source.
            CopyCoreFrom(parent, source);
            parent.Parent = source;

            PropertyDialog dialog = new PropertyDialog();
            var viewmodel = (PropertyDialogViewModel)dialog.DataContext;

            var articlePropertyValidator = new Articles.Dialogs.AddItem.ArticlePropertyDialogValidator(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>(), DbItemMapperManager.GetInstance<Article>());
            viewmodel.Load(new NewArticleDialogDataProvider(this.Scope, parent) { Title = Language.GetLang("LANG_NEW_CHILD_ARTICLE") }, articlePropertyValidator);

            var dialogResult = new WpfUtilWrapper(this.Scope.Views.DialogOwner).ShowDialog(dialog, viewmodel);

            if (!dialogResult)
            {
                return;
            }

            DbItemPersister<Article> persister = new DbItemPersister<Article>();
            // Add, focus and selection run only when the save succeeds, in the same order as in
            // CreateArticleCommand.
            if (persister.Save(parent))
            {
                Scope.For<Article>().Add.Fire(new[] { parent });
                Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(Article)), typeof(Article));
                Scope.For<Article>().Selection.Set(parent);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
                       {
                            new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser),
                       };
        }

        /// <summary>
        /// Die core eigenschaften kopieren.
        /// </summary>
        /// <param name="article">Ziel artikel</param>
        /// <param name="parent">Quell artikel.</param>
        private void CopyCoreFrom(Article article, Article parent)
        {
            // The Including calls make the reload below fetch the related Level and BudgetGroup,
            // so that the copies are filled-in objects.
            ItemBuilderIncludingNoCondition<Article> builder = new DbItemMapperBuilder<Article>().Including(x => x.Level).Including(x => x.BudgetGroup);

            // NkknGroup is loaded only when the "article-show-nkkn" preference is on; otherwise
            // the source's NkknGroup is not reloaded and not copied.
            if (ProjectBase.CurrentInstance.AppData.GetPreferenceValueAsLogic("article-show-nkkn"))
            {
                builder.Including(x => x.NkknGroup);
            }

            // Reloads the source from the database before copying, so the stored values are copied
            // rather than possibly stale ones in memory.
            builder.Reload(parent);

            article.Name = parent.Name;
            article.BimId = parent.BimId;
            // The new article starts with the source's permission value as well as its data.
            article.UserPermission = parent.UserPermission;
            article.Level = parent.Level;
            article.Responsibility = parent.Responsibility;
            article.BudgetGroup = parent.BudgetGroup;
            article.ToBeModeled = parent.ToBeModeled;
            article.Ase = parent.Ase;

            DbItemMapperBuilder<ClassificationEntry> classificationBuilder = new DbItemMapperBuilder<ClassificationEntry>();
            // Loads the classification entries linked to the source's Id through
            // article_classification and assigns them as a new list on the new article.
            article.ClassificationEntries = classificationBuilder.GetItems(
                classificationBuilder.GetDefaultAttributeDefinitions(),
                new DbFilter($"id in (SELECT ac.classification_entry_id FROM article_classification ac where ac.article_id = {parent.Id})")).ToList();
        }
    }
}
