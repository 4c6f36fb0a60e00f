/*
 * Shows the derived field values of a single child article in a modal overwritten-data dialog.
 * GetDerivedValues builds an ArticleFieldDataManager over the article's id and keeps only
 * DynamicDerivedFieldData entries. CanExecute uses it to stay disabled when there is nothing to
 * show. When the view model invokes its Callback, an Edit notification is fired for the article.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.ViewModel.OverwrittenData;
using Desktop.Common.OverwrittenData.Views;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Frontend.WPF.ViewModel;
using SYVARO.Commands;
using Article = Domain.Article;

namespace SYVARO.Articles.Commands
{
    public class ShowChildValuesCommand : MidafenCommand
    {
        #region Constructor

        public ShowChildValuesCommand(Mediator scope)
            : base(scope)
        {
        }

        #endregion

        #region Properties

        public override string Title { get { return Language.GetLang("LANG_OVERWRITTEN_VALUES"); } }

        #endregion

        #region Public

        public override bool CanExecute(object parameter)
        {
            // Exactly one article must be selected; none or several disable the command.
            if(Scope.For<Article>().Selection.Get().Count()!=1)
            {
                return false;
            }

            var article = Scope.For<Article>().Selection.Get().First();
            if(!article.IsChild)
            {
                return false;
            }

            // Loads the derived data just to test whether any entry exists.
            return GetDerivedValues(article).Any();
        }

        public override void Execute(object parameter)
        {
            Article article = Scope.For<Article>().Selection.Get().First();

            var aProject = (Project)ProjectBase.CurrentInstance;
            var OverwrittenData = new OverwrittenDataView();
            // The third argument is always true, and the last one is true only when the article's
            // permission equals PermissionLevel.Read.
            var aOverwrittenDataViewModel = new OverwrittenDataViewModel(GetDerivedValues(article),
                                                             aProject.ArticleTypeWindowCache,
                                                             true,
                                                             article.UserPermission == PermissionLevel.Read)
            {
                Callback = () =>
                {
                    Scope.For<Article>().Edit.Fire(new[] { article });
                }
            };

            // The modal dialog is shown through FadeHelper, with the scope's dialog owner as its
            // parent.
            FadeHelper.Show<bool>(() => DialogHelper.ShowModalDialog(OverwrittenData, aOverwrittenDataViewModel), OverwrittenData, Scope.Views.DialogOwner);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns an empty list when the current project is not a Project, which leaves the
        /// command disabled.
        /// </summary>
        private IEnumerable<DynamicDerivedFieldData> GetDerivedValues(Article article)
        {
            var project = ProjectBase.CurrentInstance as Project;
            if(project == null)
            {
                return new List<DynamicDerivedFieldData>();
            }

            var manager = new ArticleFieldDataManager(project);
            // The manager works on a Galtenix Article rebuilt from the domain article's id, not on
            // the domain object itself.
            manager.Item = new Torvoza.Galtenix.Classes.Article(article.Id, project);

            return manager.GetAllDerivedDataVulcan().OfType<DynamicDerivedFieldData>();
        }
        #endregion
    }
}
