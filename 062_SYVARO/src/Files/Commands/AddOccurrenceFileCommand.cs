/*
 * Adds files to the selected occurrences, or sends them to the occurrences' articles or products,
 * depending on permissions and a dialog choice. CanExecute needs the focused entity type to be
 * Occurrence, a non-empty selection, and every ArticleUserPermission to compare at or below
 * NoFilePermissions. Execute goes straight to the occurrences when every permission compares above
 * NoImagePermissions. Otherwise AddOccurrenceFileTaskDialogService asks the user, and the answer
 * does one of four things: nothing, add to the occurrences, add to the articles through a new
 * AddArticleFileCommand, or add to the products through a new AddProductFileCommand.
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
using SYVARO.Files.Services;
using IProject = Domain.IProject;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Files.Commands
{
    public class AddOccurrenceFileCommand : AddFileCommand
    {
        public AddOccurrenceFileCommand(Mediator scope, IFileServicePreferences preferences, ISqlExecuter executer, IProject project)
            : base(scope, preferences, executer, project)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ADD_DOCUMENTS"); }
        }

        public override bool CanExecute(object parameter)
        {
            // The focus check comes first, so an occurrence selection left over while another
            // entity type has focus does not enable the command.
            if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence)) return false;
            var occurrences = Scope.For<Occurrence>().Selection.Get();
            return
                occurrences.Any() &&
                occurrences.All(o => o.ArticleUserPermission <= ArticleUserPermission.NoFilePermissions);
        }

        public override void Execute(object parameter)
        {
            var occurrences = Scope.For<Occurrence>().Selection.Get().ToList();
            if (occurrences.All(o => o.ArticleUserPermission > ArticleUserPermission.NoImagePermissions))
            {
                AddFileToOccurrences(occurrences);
            }
            else
            {
                var dialogServiceResult = new AddOccurrenceFileTaskDialogService(Executer, Project).ShowDialog(Scope, occurrences);
                switch (dialogServiceResult)
                {
                    case AddOccurrenceFileTaskDialogServiceResult.Cancel:
                        break;
                    case AddOccurrenceFileTaskDialogServiceResult.AddFileToArticles:
                        // The helper command takes over this command's Multiselect setting.
                        // Occurrences sharing one article put that article in the list once per
                        // occurrence, because no distinct step is applied.
                        new AddArticleFileCommand(Scope, Preferences, Executer, Project){Multiselect =  Multiselect}.AddFileToArticles(occurrences.Select(o => o.Article).ToList());
                        break;
                    case AddOccurrenceFileTaskDialogServiceResult.AddFileToOccurrences:
                        AddFileToOccurrences(occurrences);
                        break;
                    case AddOccurrenceFileTaskDialogServiceResult.AddFileToProducts:
                        // Same routing for products, again one list entry per occurrence.
                        new AddProductFileCommand(Scope, Preferences, Executer, Project){Multiselect =  Multiselect}.AddFileToProducts(occurrences.Select(o => o.Product).ToList());
                        break;
                }
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Unlike the two article commands, which check HasAtLeastWriteEquipmentPermission,
            // this command checks the limited-equipment rule.
            return new List<IStaticPermissionCheck> { new StaticRules.HasAtLeastLimitedEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser) };
        }

        private void AddFileToOccurrences(IList<Occurrence> occurrences)
        {
            // Unlike AddFileToArticles, this passes the list on even when it is empty.
            // FileService.AddFiles then does nothing for zero files.
            var files = from fileInfo in OpenDialog().Files
                        select new OccurrenceFileFactory().Create(fileInfo.Name, fileInfo.PathAndFileName, occurrences);
            OnFilesCreated(files.ToList());
        }
    }
}
