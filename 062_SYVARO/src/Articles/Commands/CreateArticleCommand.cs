/*
 * Creates a new article inside the first selected article level. CanExecute refuses when no level
 * is selected, when the level is unsaved, or when the level's child-level-count attribute is
 * positive, so that one level never holds both child levels and articles. It then checks the
 * user's equipment rights. Execute builds an unsaved Article tied to the level and shows a
 * property dialog that edits it. Only after a confirmed dialog and a successful save does it
 * announce the addition, focus the article pane and select the new article.
 */
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Property;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;
using Desktop.Common.Notification;
using SYVARO.Articles.ViewModels;
using SYVARO.Mappers;
using StaticRules = Desktop.Common.Commands.StaticRules;
using PermissionSet = Domain.PermissionLevel;

namespace SYVARO.Articles.Commands
{
    /// <summary>
    /// The create article command.
    /// </summary>
    public class CreateArticleCommand : MidafenCommand
    {
        /// <summary>
        /// Used by CanExecute for the rights comparison and by GetMinimumPermissions for the static
        /// write check.
        /// </summary>
        private readonly IUserPermission userPermission;

        /// <summary>
        /// Passed to ArticlePropertyMapperSettings, which supplies the responsibilities the current
        /// user can write.
        /// </summary>
        private readonly ISqlExecuter executer;

        /// <summary>
        /// Handed to the settings through a lambda, so the settings read it when they need it.
        /// </summary>
        private readonly IProject project;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateArticleCommand"/> class.
        /// </summary>
        /// <param name="scope">
        /// The scope.
        /// </param>
        /// <param name="userPermission">
        /// The permissions.
        /// </param>
        /// <param name="executer">
        /// The executer.
        /// </param>
        /// <param name="project">
        /// The project.
        /// </param>
        public CreateArticleCommand(Mediator scope, IUserPermission userPermission, ISqlExecuter executer, IProject project)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.executer = executer;
            this.project = project;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public override string Title => Language.GetLang("LANG_NEW_ARTICLE");

        /// <see cref="MidafenCommand.CanExecute"/>
        public override bool CanExecute(object parameter)
        {
            // Only the first selected level counts, even when several are selected.
            var folder = this.Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();

            if (folder == null || folder.IsNew)
            {
                return false;
            }

            // avoid folders with child folder and articles in the same node
            var mapper = new ArticleLevelMapper();
            var childArticleLevelCount = mapper.GetChildArticleLevelCount();

            // HasAttribute is checked first, so a level that never loaded the count attribute is
            // treated as having no child levels.
            if (folder.HasAttribute(childArticleLevelCount))
            {
                var attribute = folder.GetAttribute(childArticleLevelCount);
                // A null IntValue counts as no children. For example, 2 blocks creation, while 0
                // or null falls through to the rights check.
                if (attribute?.IntValue != null && attribute.IntValue > 0)
                {
                    return false;
                }
            }

            // The lower enum values come first in this comparison, so every value up to and
            // including ReadWrite passes.
            return this.userPermission.EquipmentRights <= PermissionSet.ReadWrite;
        }

        /// <see cref="MidafenCommand.Execute"/>
        public override void Execute(object parameter)
        {
            var selectedLevel = this.Scope.For<ArticleLevel>().Selection.Get().FirstOrDefault();

            // Execute repeats the null guard because it can be invoked without CanExecute being
            // consulted first.
            if (selectedLevel == null)
            {
                return;
            }

            var settings = new ArticlePropertyMapperSettings(this.executer, () => this.project);

            // For a level with FullNumber "1.2" and Name "Doors", the title is the localized "new
            // article" text, the localized "in" text, and then "1.2-Doors".
            var dialogTitle = $"{Language.GetLang("LANG_NEW_ARTICLE")} {Language.GetLang("LANG_IN")} {selectedLevel.FullNumber}-{selectedLevel.Name}";
            PropertyDialog dialog = new PropertyDialog { Title = dialogTitle };
            // Assumes the dialog's DataContext is a PropertyDialogViewModel; any other type makes
            // the cast throw.
            var viewmodel = (PropertyDialogViewModel)dialog.DataContext;

            // Starts with the first responsibility the current user may write, or none if the user
            // has none.
            Article editArticle = new Article() { Level = selectedLevel, Responsibility = settings.WritableResponsibilitiesForCurrentUser.FirstOrDefault() };
            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>();
            // Validates the dialog's input with the legacy property mapper and the database mapper
            // registered for Article.
            var articlePropertyValidator = new Articles.Dialogs.AddItem.ArticlePropertyDialogValidator(mapper, DbItemMapperManager.GetInstance<Article>());

            // The data provider edits editArticle in place, so the object saved below is the one
            // the dialog filled in.
            viewmodel.Load(new NewArticleDialogDataProvider(this.Scope, editArticle) { Title = dialogTitle }, articlePropertyValidator);

            var dialogResult = new WpfUtilWrapper(this.Scope.Views.DialogOwner).ShowDialog(dialog, viewmodel);

            // On cancel, nothing is persisted and the unsaved article is discarded.
            if (!dialogResult) 
            {
                return;
            }

            DbItemPersister<Article> persister = new DbItemPersister<Article>();
            // The notifications run only when Save reports success, so a failed save leaves the
            // panes and the selection unchanged.
            if (persister.Save(editArticle))
            {
                Scope.For<Article>().Add.Fire(new[] { editArticle });
                // Moves focus to the pane registered for Article before selecting, so that the new
                // article is selected in that pane.
                Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(Article)), typeof(Article));
                Scope.For<Article>().Selection.Set(editArticle);
            }
        }

        /// <summary>
        /// The static check uses the same injected userPermission that CanExecute compares.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new System.Collections.Generic.List<IStaticPermissionCheck>()
                       {
                            new StaticRules.HasAtLeastWriteEquipmentPermission(this.userPermission),
                       };
        }
    }
}
