/*
 * Links user-chosen files to the selected room levels. The base class drives file selection and
 * then calls OnLinkFilesToEntities with the levels and the files. Each file's data is extended
 * with the levels it does not already hold and saved on its own. After all files are saved, one
 * edit-after event is raised for the levels so views can refresh. The command is enabled only when
 * the selection is editable for the current user.
 */
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Files;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System;
using System.Linq;

namespace Desktop.Rooms.Commands
{
    public class LinkFilesToRoomLevelsCommand : LinkFilesCommandBase<RoomLevel, RoomLevelFile>
    {
        private readonly IUserPermission userPermission;
        private readonly IFilePersisterServiceFactory filePersisterFactory;

        public LinkFilesToRoomLevelsCommand(Mediator scope,
                                            IUserPermission userPermission,
                                            Lazy<IGenericFileService> genericFileService,
                                            IFilePersisterServiceFactory filePersisterFactory,
                                            IItemPropertyMapperFactory itemPropertyMapperFactory,
                                            IDbItemBuilderFactory itemMapperBuilderFactory,
                                            Lazy<IFileClassificationService> classificationService,
                                            IInjectionFactory<IColumnBuilder<RoomLevelFile>> columnBuilderFactory,
                                            Lazy<ILegacyDialog> legacyDialog)
            : base(scope, genericFileService, classificationService, legacyDialog, itemPropertyMapperFactory, columnBuilderFactory, itemMapperBuilderFactory)
        {
            this.userPermission = userPermission;
            this.filePersisterFactory = filePersisterFactory;

            // The enabled state depends only on the level selection, so only that change triggers
            // a refresh.
            RefreshCanExecuteWhenSelectionChange<RoomLevel>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_LINK_TO_FILES"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // HaveEditableSelection comes from the base class and takes the user's permission.
            return HaveEditableSelection(userPermission);
        }

        protected override void ExecuteCore(object parameter)
        {
            // The selection is materialised once so that the base class works with a fixed list of
            // levels.
            var entities = Scope.For<RoomLevel>().Selection.Get().AsList();
            LinkFilesToEntities(entities);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastWriteRoomPermission(userPermission) };
        }

        protected override void OnLinkFilesToEntities(IEnumerable<RoomLevel> roomLevels, IEnumerable<File> selectedFiles)
        {
            foreach (var file in selectedFiles)
            {
                // Null entries in the chosen files are skipped rather than saved.
                if (file == null) continue;
               
                // Each file gets its own FileData, so the level additions apply to that file only.
                var fileData = new FileData(file);

                foreach (var point in roomLevels)
                {
                    // This avoids duplicate links. If a file already links level A and levels A
                    // and B are selected, only B is added.
                    if (!fileData.RoomLevels.Contains(point))
                    {
                        fileData.RoomLevels.Add(point);
                    }
                }

                // Each file is saved separately with a progress object that reports nothing.
                filePersisterFactory.GetFor(file, fileData).Save(new NoFileProgress());
            }
            // Raised once after the loop, even when no file was saved, so listeners refresh the
            // levels a single time.
            Scope.For<RoomLevel>().Edit.After.Fire(roomLevels.AsList());
        }
    }
}
