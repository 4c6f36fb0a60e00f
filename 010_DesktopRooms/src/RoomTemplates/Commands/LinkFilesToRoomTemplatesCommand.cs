/*
 * Links files, chosen through the shared link-files base class, to every room template selected in
 * the scope. ExecuteCore hands the selection to the base class's LinkFilesToEntities, which calls
 * back into OnLinkFilesToEntities with the chosen files. That override adds the templates to each
 * file's data, saves each file through a persister, and then fires the scope's after-edit event
 * for the templates. Enablement needs an editable selection and at least write room permission.
 */
using System.Linq;
using System.Collections.Generic;
using Frontend.Controls.WPF.GridListView.Builders;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Files;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.Infrastructure.FileServices;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM;
using System;
using Infrastructure.Extensions;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class LinkFilesToRoomTemplatesCommand : LinkFilesCommandBase<RoomTemplate, RoomTemplateFile>
    {
        private readonly IUserPermission userPermission;
        /// <summary>
        /// Gives a persister for each file and data pair; used to save a file once its template
        /// links are updated.
        /// </summary>
        private readonly IFilePersisterServiceFactory filePersisterFactory;

        public LinkFilesToRoomTemplatesCommand(
            Mediator scope, IUserPermission userPermission, 
            Lazy<IGenericFileService> genericFileService, IFilePersisterServiceFactory filePersisterFactory, 
            IItemPropertyMapperFactory itemPropertyMapperFactory, IDbItemBuilderFactory itemMapperBuilderFactory,
            Lazy<IFileClassificationService> classificationService, IInjectionFactory<IColumnBuilder<RoomTemplateFile>> columnBuilderFactory,
            Lazy<ILegacyDialog> legacyDialog) 
            : base(scope, genericFileService, classificationService, legacyDialog, itemPropertyMapperFactory, columnBuilderFactory, itemMapperBuilderFactory)
        {
            this.userPermission = userPermission;
            this.filePersisterFactory = filePersisterFactory;
        }

        public override string Title
        {
            get { return Languages.Language.GetLang("LANG_LINK_TO_FILES"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return HaveEditableSelection(userPermission);
        }

        protected override void ExecuteCore(object parameter)
        {
            // ToList turns the current selection into a list before it is passed to the base
            // class.
            var roomTemplates = Scope.For<RoomTemplate>().Selection.Get().ToList();
            LinkFilesToEntities(roomTemplates);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastWriteRoomPermission(userPermission) };
        }
        protected override void OnLinkFilesToEntities(IEnumerable<RoomTemplate> roomTemplates,
            IEnumerable<File> selectedFiles)
        {
            foreach (var file in selectedFiles)
            {
                // Null entries in the file sequence are skipped and never saved.
                if (file == null)
                    continue;
                var data = new FileData(file);
                foreach (var template in roomTemplates)
                {
                    // The Contains check stops a template from being added twice to one file's
                    // list, so relinking an already linked file adds nothing.
                    if (!data.RoomTemplates.Contains(template))
                    {
                        data.RoomTemplates.Add(template);
                    }
                }
                // Each file is saved once, after all templates are added to it, with
                // NoFileProgress as the progress argument.
                filePersisterFactory.GetFor(file, data).Save(new NoFileProgress());
            }

            // Fired once, after every file is saved, with the full template list, so listeners can
            // react to all edited templates together.
            Scope.For<RoomTemplate>().Edit.After.Fire(roomTemplates.AsList());
        }
    }
}
