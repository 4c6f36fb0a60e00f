/*
 * Base for commands that let the user pick files on disk and store them as project files.
 * Subclasses call OpenDialog to get the existing chosen paths, build file objects from them and
 * pass these to OnFilesCreated. OnFilesCreated forwards them, with the mediator, SQL executer and
 * project, to a FileService built once in the constructor from the given preferences. Multiselect
 * decides whether the dialog accepts several files.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Infrastructure.Data;
using Infrastructure.FileService;
using SYVARO.Files.Model;
using SYVARO.Files.Services;
using System.Windows.Forms;
namespace SYVARO.Files.Commands
{
    public abstract class AddFileCommand : MidafenCommand
    {
        protected AddFileCommand(Mediator scope, IFileServicePreferences preferences, ISqlExecuter executer, IProject project)
            : base(scope)
        {
            Preferences = preferences;
            Executer = executer;
            Project = project;
            fileService = new FileService(Preferences);
        }

        public virtual bool Multiselect { get; set; }

        protected ISqlExecuter Executer { get; private set; }

        protected IFileServicePreferences Preferences { get; private set; }

        protected IProject Project { get; private set; }

        protected void OnFilesCreated(IReadOnlyCollection<File> files)
        {
            fileService.AddFiles(files, Scope, Executer, Project);
        }

        protected FileAddData OpenDialog()
        {
            var dialog = new OpenFileDialog { Multiselect = Multiselect };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // FileAddData drops any returned path that no longer exists.
                return new FileAddData(dialog.FileNames);
            }
            // On cancel the result is an empty FileAddData rather than null, so callers can
            // enumerate Files without a check.
            return new FileAddData();
        }
        private readonly FileService fileService;
    }
}
