/*
 * Opens an article-level entry dialog and hands the level it delivers to the button that ran the
 * command. The dialog gets a mapper for ArticleLevel, the shared property-mapper factory and a
 * callback that captures the command parameter.
 */
namespace SYVARO.Commands.Articles
{
    using Desktop.Common.Commands;
    using Desktop.Common.DynGui.GuiElements;
    using Desktop.Common.Notification;
    using Domain;
    using Torvoza.Galtenix.Language;
    using System.Collections.Generic;
    using Desktop.Common.Dialogs.Articles;
    using Infrastructure.ORM.Property.Mapper;
    using Torvoza.Galtenix.ORM;

    public class SetArticleLevelCommand
        : MidafenCommand
    {
        public SetArticleLevelCommand(Mediator scope)
            : base(scope)
        {
        }

        public override string Title => Language.GetLang("LANG_ARTICLE_LEVEL");

        public override bool CanExecute(object parameter)
        {
            // Always enabled, because nothing needs to be selected beforehand.
            return true;
        }

        public override void Execute(object parameter)
        {
            var articleLevelEntryDialog = new ArticleLevelEntryDialog(articleLevel => { AssignArticleLevel(parameter, articleLevel); },
                DbItemMapperBuilder.Create<Domain.ArticleLevel>(), ItemPropertyMapperFactory.Instance);
            // The chosen level arrives through the callback given to the constructor, not through
            // a return value.
            articleLevelEntryDialog.View.Show();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        private void AssignArticleLevel(object parameter, Domain.ArticleLevel articleLevel)
        {
            // A null parameter or a null level is ignored, so the button keeps its previous value.
            if (parameter == null || articleLevel == null)
            {
                return;
            }
            ((GuiElementButton)parameter).SetCommandResult(articleLevel);
        }
    }
}
