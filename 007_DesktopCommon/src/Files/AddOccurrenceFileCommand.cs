/*
 * Adds files to the selected Occurrence entities, or to their articles or products. It is enabled
 * only while an Occurrence is focused and every selected occurrence is editable, and it refreshes
 * on both selection and focus changes. During execution a task dialog may let the user pick the
 * target. For articles and products, the work is delegated to new AddArticleFileCommand or
 * AddProductFileCommand instances from the command factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Common.Files
{
    public class AddOccurrenceFileCommand : AddFileCommandBase
    {
        private readonly IUserPermission userPermission;
        private readonly ICommandFactory cmdFactory;
        private readonly AddOccurrenceFileTaskDialogService addOccurrenceFileTaskDialogService;
        private readonly HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission;

        public AddOccurrenceFileCommand(
            Mediator scope,
            IUserPermission userPermission,
            Lazy<IFileService> fileService,
            Lazy<IGenericFileService> genericFileService,
            ICommandFactory cmdFactory,
            AddOccurrenceFileTaskDialogService addOccurrenceFileTaskDialogService,
            HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission)
            : base(scope, genericFileService, fileService, FileSelectionMode.Multi)
        {
            this.userPermission = userPermission;
            this.cmdFactory = cmdFactory;
            this.addOccurrenceFileTaskDialogService = addOccurrenceFileTaskDialogService;
            this.atLeastLimitedEquipmentPermission = atLeastLimitedEquipmentPermission;
            this.RefreshCanExecuteWhenSelectionChange<Occurrence>();
            // The focus check in CanExecuteCore depends on this refresh, because selection events
            // alone would not re-evaluate it when focus moves to another entity type.
            this.RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => Language.GetLang("LANG_ADD_DOCUMENTS");

        protected override bool CanExecuteCore(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
                return false;
            return HaveEditableSelection<Occurrence>(userPermission);
        }

        protected override void ExecuteCore(object parameter)
        {
            var occurrences = Scope.For<Occurrence>().Selection.Get();

            // When no selected occurrence reports write permission, the files go straight onto the
            // occurrences without a dialog. As soon as one does, the user chooses the target. An
            // empty selection also takes the direct path, because All is true on empty input.
            if (occurrences.All(
                o => !o.UserPermission.HasWritePermission()))
            {
                //Add file to multiple Occurrence entities
                AddFileToOccurrences(occurrences);
            }
            else
            {   //Ask where to add file
                var taskDialogResult =
                    addOccurrenceFileTaskDialogService.ShowDialog(occurrences.AsList());

                // A dialog result that matches none of these cases does nothing, just like Cancel.
                switch (taskDialogResult)
                {
                    case AddOccurrenceFileTaskDialogServiceResult.Cancel:
                        return;

                    case AddOccurrenceFileTaskDialogServiceResult.AddFileToArticles:
                        // One article is taken per occurrence, so occurrences that share an
                        // article put it in the list more than once.
                        cmdFactory.Create<AddArticleFileCommand>()
                                  .AddFileToArticles(occurrences.Select(o => o.Article).ToList());
                        break;

                    case AddOccurrenceFileTaskDialogServiceResult.AddFileToOccurrences:
                        AddFileToOccurrences(occurrences);
                        break;

                    case AddOccurrenceFileTaskDialogServiceResult.AddFileToProducts:
                        // As with articles, each occurrence contributes its product, duplicates
                        // included.
                        cmdFactory.Create<AddProductFileCommand>()
                                  .AddFileToProducts(occurrences.Select(o => o.Product).ToList());
                        break;
                }
            }
        }

        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<Commands.IStaticPermissionCheck>
            {
                atLeastLimitedEquipmentPermission
            };
        }

        /// <summary>
        /// Adds files to the given occurrences through the add-files logic of the base class, both
        /// from the direct path and when the dialog picks occurrences.
        /// </summary>
        private void AddFileToOccurrences(IEnumerable<Occurrence> occurrences)
        {
            AddFilesToSelection(occurrences);
        }
    }
}
