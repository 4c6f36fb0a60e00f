/*
 * Attaches files picked in an open-file dialog to every selected article. The command is enabled
 * when at least one article is selected and none of them is read-only. Execute passes the
 * selection to AddFileToArticles. That method builds one file object per picked path through
 * ArticleFileFactory and hands the list to the base class for storing. AddOccurrenceFileCommand
 * also calls AddFileToArticles with the articles of the selected occurrences.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Files;
using Infrastructure.Data;
using Infrastructure.FileService;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.Files.Model;
using IProject = Domain.IProject;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Article = Domain.Article;


namespace SYVARO.Files.Commands
{
    public class AddArticleFileCommand : AddFileCommand
    {
        public AddArticleFileCommand(Mediator scope, IFileServicePreferences preferences, ISqlExecuter executer, IProject project)
            : base(scope, preferences, executer, project)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ADD_DOCUMENTS"); }
        }

        public override bool CanExecute(object parameter)
        {
            var articles = Scope.For<Article>().Selection.Get();
            return articles.Any() && articles.All(a => a.IsReadOnly == false);
        }

        public override void Execute(object parameter)
        {
            var articles = Scope.For<Article>().Selection.Get();
            AddFileToArticles(articles.ToList());
        }

        internal void AddFileToArticles(IList<Article> articles)
        {
            // Each picked path gives one file linked to the whole article list, so two paths and
            // three articles give two files, each tied to all three articles.
            var files = (from fileInfo in OpenDialog().Files
                        select new ArticleFileFactory().Create(fileInfo.Name, fileInfo.PathAndFileName, articles)).ToList();
            // A cancelled dialog gives an empty list, and then nothing is passed on.
            if (files.Any())
            {
                OnFilesCreated(files);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser) };
        }
    }
}
