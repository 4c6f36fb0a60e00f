/*
 * Links files chosen in a multi-file dialog to every selected article. The command is enabled only
 * when articles are selected and none is read-only. LinkFilesToArticles builds four delegates for
 * Dialogs.FileMultiple: list files by classification, search by name, reload, and save. Listing
 * and search both merge article files with project files, sorted by name. Save adds each article
 * to each chosen file's data and persists it, then fires the article edit-after event once.
 */
using System.Collections.Generic;
using System.Linq;

using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Files;
using Frontend.WPF.Dialogs;
using Infrastructure.FileService;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using SYVARO.Files.ViewModels.Dialog;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Article = Domain.Article;
using ArticleFile = Domain.ArticleFile;
using ProjectFile = Domain.ProjectFile;

namespace SYVARO.Files.Commands
{
  /// <summary>
  ///   Command to link files to articles
  /// </summary>
  public class LinkFilesToArticlesCommand : LinkFilesCommand
  {
    private readonly IFileClassificationService classificationService;
    /// <summary>
    /// Language key read by Title, so the same command can appear under whichever caption the
    /// creator passes in.
    /// </summary>
    private readonly string titleContstant;

    public LinkFilesToArticlesCommand(Mediator scope, IFileServicePreferences preferences, IFileClassificationService classificationService, string titleContstant) : base(scope, preferences)
    {
      this.classificationService = classificationService;
      this.titleContstant = titleContstant;
    }

    public override string Title
    {
      get { return Language.GetLang(titleContstant); }
    }

    public override bool CanExecute(object parameter)
    {
      var selectedArticles = Scope.For<Article>().Selection.Get();
      if (selectedArticles.Any())
      {
        // Only reached with a non-empty selection, so All cannot pass vacuously; one read-only
        // article disables the command.
        return selectedArticles.All(a => !a.IsReadOnly);
      }
      return false;
    }

    public override void Execute(object parameter)
    {
      var selectedArticles = Scope.For<Article>().Selection.Get().ToList();
      LinkFilesToArticles(selectedArticles);
    }

    protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
    {
      return new List<IStaticPermissionCheck>
      {
        new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
      };
    }

    private void LinkFilesToArticles(IList<Article> articles)
    {
      // For a classification, article files and project files are joined into one list ordered by
      // name, so the dialog shows both kinds together.
      System.Func<FileClassification, IList<File>> getFiles = x => classificationService.GetArticleFilesFor(x).Concat(classificationService.GetProjectFilesFor(x)).OrderBy(y => y.Name).ToList();
      System.Func<string, System.ComponentModel.SortDescriptionCollection, ICollection<AttributeDefinition>, IList<File>> searchFiles = (searchTerm, sortDescription, attributesToLoad) => 
      {
        // Each table is queried on its own with a Contains filter on Name; the two results are
        // joined and ordered by name, so searching "plan" returns matching article and project
        // files interleaved alphabetically.
        var articleFilesFilteredByName = DbItemMapperBuilder.Create<ArticleFile>().Filter(w => w.Where(f => f.Name).Contains(searchTerm)).Get().Cast<File>();
        var projectFilesFilteredByName = DbItemMapperBuilder.Create<ProjectFile>().Filter(w => w.Where(f => f.Name).Contains(searchTerm)).Get().Cast<File>();
        return articleFilesFilteredByName.Concat(projectFilesFilteredByName).OrderBy(file => file.Name).ToList().Cast<File>().ToList();
      };

      System.Action<IList<File>, ICollection<AttributeDefinition>> reloadFiles = (files, attributes) =>
      {
        // Each call reloads only its own subtype, so a mixed list is refreshed in two passes, one
        // per table.
        ReloadFilesOfType<ProjectFile>(files);
        ReloadFilesOfType<ArticleFile>(files);
      };
      System.Action<IEnumerable<File>> save = x =>
        {
          foreach (File file in x)
          {
            // Null entries are skipped, and the rest of the batch is still saved.
            if (file == null) continue;

            var fileData = new FileData(file);
            foreach (var article in articles)
            {
              // Articles the file already links to are not added again, so re-linking creates no
              // duplicates.
              if (!fileData.Articles.Contains(article))
              {
                fileData.Articles.Add(article);
              }
            }

            // One persister per file, saved with NoFileProgress, so no progress is reported.
            var service = new FilePersisterService(file, fileData, Preferences);
            service.Save(new NoFileProgress());
          }

          // Fired once after all files are saved, carrying the whole article list rather than one
          // event per file.
          Scope.For<Article>().Edit.After.Fire(articles);
        };
      Dialogs.FileMultiple(Scope.Views.DialogOwner, save, getFiles, searchFiles, classificationService.GetArticleFileCountAttribute(), reloadFiles, true);
    }
  }
}
