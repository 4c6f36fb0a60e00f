/*
 * Base for commands that link existing files to selected entities. It stores the file-service
 * preferences that subclasses pass to their persisters. ReloadFilesOfType refreshes from the
 * database only the files of one File subtype, so a mixed list takes one call per subtype.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Files;
using Frontend.WPF.Dialogs;
using Infrastructure.FileService;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.ORM;
using SYVARO.Files.ViewModels.Dialog;

namespace SYVARO.Files.Commands
{
  public abstract class LinkFilesCommand : MidafenCommand
  {
    protected LinkFilesCommand(Mediator scope, IFileServicePreferences preferences) : base(scope)
    {
      Preferences = preferences;
    }

    protected IFileServicePreferences Preferences { get; private set; }

    protected void ReloadFilesOfType<TFile>(IEnumerable<File> files) where TFile : File, new()
    {
      var typedFiles = files.OfType<TFile>().ToList();
      // Returns early so that no mapper is built when the list holds none of this subtype.
      if (!typedFiles.Any())
      {
        return;
      }

      var builder = DbItemMapperBuilder.Create<TFile>();
      builder.Reload(typedFiles, builder.GetDefaultAttributeDefinitions(), null);
    }
  }
}
