/*
 * Links files chosen in a multi-file dialog to every selected occurrence. The command is enabled
 * only when Occurrence is the focused entity type and every selected occurrence passes a
 * permission comparison. LinkFilesToOccurrences supplies Dialogs.FileMultiple with delegates that
 * list, search, reload and save. Listing and search work over occurrence files plus project files.
 * Save adds each occurrence to each chosen file's data, persists it, and then fires the occurrence
 * edit-after event once.
 */
using System;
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
using Torvoza.Galtenix.ORM;
using SYVARO.Files.ViewModels.Dialog;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Occurrence = Domain.Occurrence;
using ProjectFile = Domain.ProjectFile;

namespace SYVARO.Files.Commands
{
  /// <summary>
  ///   Command to link files to occurrences
  /// </summary>
  public class LinkFilesToOccurrencesCommand : LinkFilesCommand
  {
    private readonly IFileClassificationService classificationService;

    public LinkFilesToOccurrencesCommand(Mediator scope, IFileServicePreferences preferences, IFileClassificationService classificationService) : base(scope, preferences)
    {
      this.classificationService = classificationService;
    }

    public override string Title
    {
      get { return Torvoza.Galtenix.Language.Language.GetLang("LANG_LINK_TO_FILES"); }
    }

    public override bool CanExecute(object parameter)
    {
      // The focus check comes first, so selected occurrences do not enable the command while
      // another entity type has focus; typeof equality also rejects subclasses.
      if (Scope.Focus.GetFocusedEntityType() != typeof (Occurrence))
      {
        return false;
      }
      var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();
      if (selectedOccurrences.Any())
      {
        // The selection is known to be non-empty here, so All cannot pass vacuously; an occurrence
        // whose ArticleUserPermission has an underlying value above ReadOnly disables the command.
        return selectedOccurrences.All(o => o.ArticleUserPermission <= ArticleUserPermission.ReadOnly);
      }
      return false;
    }

    public override void Execute(object parameter)
    {
      var selectedOccurrences = Scope.For<Occurrence>().Selection.Get().ToList();
      LinkFilesToOccurrences(selectedOccurrences);
    }

    protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
    {
      return new List<IStaticPermissionCheck>
      {
        new StaticRules.HasAtLeastLimitedEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
      };
    }

    private void LinkFilesToOccurrences(IList<Occurrence> occurrences)
    {
      // Occurrence files and project files of the classification are joined and ordered by name
      // into one list for the dialog's browse view.
      Func<FileClassification, IList<File>> getFiles = x => classificationService.GetOccurrenceFilesFor(x).Concat(classificationService.GetProjectFilesFor(x)).OrderBy(y => y.Name).ToList();
      Func<string, System.ComponentModel.SortDescriptionCollection, ICollection<AttributeDefinition>, IList<File>> searchFiles = (searchTerm, sortDescription, attributesToLoad) =>
      {
        // Name search runs separately against the occurrence-file and project-file tables with
        // Contains; the hits are joined and sorted by name before being returned.
        var occurrenceFilesFilteredByName = DbItemMapperBuilder.Create<OccurrenceFile>().Filter(w => w.Where(f => f.Name).Contains(searchTerm)).Get().Cast<File>();
        var projectFilesFilteredByName = DbItemMapperBuilder.Create<ProjectFile>().Filter(w => w.Where(f => f.Name).Contains(searchTerm)).Get().Cast<File>();
        return occurrenceFilesFilteredByName.Concat(projectFilesFilteredByName).OrderBy(file => file.Name).ToList().Cast<File>().ToList();
      };

      Action<IList<File>, ICollection<AttributeDefinition>> reloadFiles = (files, attributes) =>
      {
        // Each call touches only its own subtype, so project files and occurrence files in one
        // list are reloaded by two separate mappers.
        ReloadFilesOfType<ProjectFile>(files);
        ReloadFilesOfType<OccurrenceFile>(files);
      };
      Action<IEnumerable<File>> save = x =>
      {
        foreach (File file in x)
        {
          // Null entries are passed over without stopping the loop.
          if (file != null)
          {
            var fileData = new FileData(file);
            foreach (var occurrence in occurrences)
            {
              // An occurrence already linked to the file is not added again.
              if (!fileData.Occurrences.Contains(occurrence))
              {
                fileData.Occurrences.Add(occurrence);
              }
            }
            // Each file gets its own persister and is saved with NoFileProgress, so no progress is
            // shown.
            var service = new FilePersisterService(file, fileData, Preferences);
            service.Save(new NoFileProgress());
          }
        }

        // Raised once after the whole batch, with all selected occurrences.
        Scope.For<Occurrence>().Edit.After.Fire(occurrences);
      };
      Dialogs.FileMultiple(Scope.Views.DialogOwner, save, getFiles, searchFiles, classificationService.GetOccurrenceFileCountAttribute(), reloadFiles, true);
    }
  }
}
