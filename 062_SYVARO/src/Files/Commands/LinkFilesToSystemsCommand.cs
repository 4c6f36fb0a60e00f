/*
 * Lets the user pick files in a multi-select dialog and links each picked file to every system
 * that is currently selected. Execute snapshots the system selection and builds callbacks that
 * list, search and reload system and project files. It hands these, with a save callback, to
 * Dialogs.FileMultiple. The save callback adds the systems to each file's data, persists the file,
 * and then raises the system edit-after event once for the whole list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Files;
using Infrastructure.FileService;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using SYVARO.Files.ViewModels.Dialog;
using Attribute = Infrastructure.ORM.Attribute.AttributeDefinition;
using IUser = Domain.IUser;
using ProjectFile = Domain.ProjectFile;


namespace SYVARO.Files.Commands
{
    public class LinkFilesToSystemsCommand : LinkFilesCommand
    {
        private readonly IFileClassificationService classificationService;
        /// <summary>
        /// This user is injected separately from ProjectBase.CurrentInstance.CurrentUser. It is the
        /// one used for the per-system read-only check.
        /// </summary>
        private readonly IUser user;

        public LinkFilesToSystemsCommand(Mediator scope, IFileServicePreferences preferences, IFileClassificationService classificationService, IUser user) :
            base(scope, preferences)
        {
            this.classificationService = classificationService;
            this.user = user;
        }

        public override string Title
        {
            get { return Language.GetLang ("LANG_LINK_TO_FILES"); }
        }

        public override bool CanExecute(object parameter)
        {
            var systems = Scope.For<Domain.System>().Selection.Get();
            // The command is enabled only when at least one system is selected and none is
            // read-only for the injected user. Any guards the empty case, where All would return
            // true.
            return systems.Any() && systems.All(s => !s.IsReadOnly((IUserPermission) user));
        }

        public override void Execute(object parameter)
        {
            // ToList fixes the selected systems when the command executes. The save callback links
            // to this list.
            var systems = Scope.For<Domain.System>().Selection.Get().ToList();

            LinkFilesToSystems(systems);
        }

        /// <summary>
        /// This is a static check on the current user of ProjectBase.CurrentInstance, in addition
        /// to the per-system check in CanExecute.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteSystemPermission ((IUserPermission) ProjectBase.CurrentInstance.CurrentUser),
            };
        }

        private void LinkFilesToSystems(IList<Domain.System> systems)
        {
            // For a classification, system files and project files are concatenated and ordered by
            // name as a single list.
            Func<FileClassification, IList<File>> reloadAllFiles = x => (from y in classificationService.GetSystemFilesFor(x).ToList().Concat(classificationService.GetProjectFilesFor(x)) orderby y.Name select y).ToList();
            Func<string, SortDescriptionCollection, ICollection<Attribute>, IList<File>> search = (searchTerm, sortDescription, attributesToLoad) =>
            {
                var builderSystemFiles = DbItemMapperBuilder.Create<SystemFile>();
                var builderProjectFiles = DbItemMapperBuilder.Create<ProjectFile>();

                // The same name-contains filter on searchTerm is applied to SystemFile and
                // ProjectFile separately. Both results are cast to File so they can be merged.
                var filesSystemFiles = builderSystemFiles.Filter(w => w.Where(f => f.Name).Contains(searchTerm)).Get().Cast<File>();
                var filesProjectFiles = builderProjectFiles.Filter(w => w.Where(f => f.Name).Contains(searchTerm)).Get().Cast<File>();

                // The merged results are sorted by name, so both file kinds are mixed
                // alphabetically.
                return (from file in filesSystemFiles.Concat(filesProjectFiles) orderby file.Name select file).ToList();
            };

            Action<IList<File>, ICollection<Attribute>> reload = (files, attributes) =>
            {
                // Project files are reloaded first, then system files.
                ReloadFilesOfType<ProjectFile>(files);
                ReloadFilesOfType<SystemFile>(files);
            };

            Action<IEnumerable<File>> set = x =>
            {
                foreach (var file in x)
                {
                    // Null entries from the dialog are skipped.
                    if (file is null)
                    {
                        continue;
                    }
                    var data = new FileData(file);
                    foreach (var system in systems)
                    {
                        // The Contains check keeps a file from listing the same system twice when
                        // it is already linked.
                        if (!data.Systems.Contains(system))
                        {
                            data.Systems.Add(system);
                        }
                    }
                    // Each file is saved on its own, with a NoFileProgress instance as the
                    // progress argument.
                    new FilePersisterService(file, data, Preferences).Save(new NoFileProgress());
                }

                // This fires once with the whole list, after all files are saved, unlike the
                // product command, which fires once per product.
                Scope.For<Domain.System>().Edit.After.Fire(systems);
            };

            // The dialog gets the scope's dialog owner, the callbacks, the system file count
            // attribute, and link: true.
            Dialogs.FileMultiple(Scope.Views.DialogOwner, set, reloadAllFiles, search, classificationService.GetSystemFileCountAttribute(), reload, link: true);
        }
    }
}
