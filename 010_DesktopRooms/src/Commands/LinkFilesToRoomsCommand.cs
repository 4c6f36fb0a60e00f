/*
 * Links files chosen through the base class's flow to the selected rooms. The base class supplies
 * the rooms and files to OnLinkFilesToEntities, where each file gets the rooms it lacks added to
 * its data and is saved through a persister. One room edit event follows for all rooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

namespace Desktop.Rooms.Commands
{
	public class LinkFilesToRoomsCommand : LinkFilesCommandBase<Room, RoomFile>
	{
		private readonly IUserPermission userPermission;
		private readonly IFilePersisterServiceFactory filePersisterFactory;

		public LinkFilesToRoomsCommand(
			Mediator scope,
			IUserPermission userPermission,
			Lazy<IGenericFileService> genericFileService,
			IFilePersisterServiceFactory filePersisterFactory,
			IItemPropertyMapperFactory itemPropertyMapperFactory,
			IDbItemBuilderFactory itemMapperBuilderFactory,
			Lazy<IFileClassificationService> classificationService,
			IInjectionFactory<IColumnBuilder<RoomFile>> columnBuilderFactory,
			Lazy<ILegacyDialog> legacyDialog) :
				base(
					scope,
					genericFileService,
					classificationService,
					legacyDialog,
					itemPropertyMapperFactory,
					columnBuilderFactory,
					itemMapperBuilderFactory)
		{
			this.userPermission = userPermission;
			this.filePersisterFactory = filePersisterFactory;
		}

		public override string Title { get { return Language.GetLang("LANG_LINK_TO_FILES"); } }

		/// <summary>
		/// Availability depends on the base class's check of the selection against the user's
		/// permission.
		/// </summary>
		protected override bool CanExecuteCore(object parameter)
		{
			return this.HaveEditableSelection(this.userPermission);
		}

		protected override void ExecuteCore(object parameter)
		{
			var selectedRooms = this.Scope.For<Room>().Selection.Get().ToList();
			// Hands the raw selection to the base class's linking flow.
			this.LinkFilesToEntities(selectedRooms);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck>
			{
				new HasAtLeastWriteRoomPermission(this.userPermission)
			};
		}

		protected override void OnLinkFilesToEntities(IEnumerable<Room> rooms, IEnumerable<Domain.File> selectedFiles)
		{
			foreach (var file in selectedFiles)
			{
				// Null entries in the file list are skipped.
				if (file == null)
				{
					continue;
				}

				var fileData = new FileData(file);

				foreach (var room in rooms)
				{
					// Only rooms not already linked are added, so running the command twice adds
					// no duplicates.
					if (fileData.Rooms.Contains(room) == false)
					{
						fileData.Rooms.Add(room);
					}
				}

				// Each file is saved on its own, with no progress reporting.
				this.filePersisterFactory.GetFor(file, fileData).Save(new NoFileProgress());
			}

			// Fires once after all files, for every room passed in, even when every file was
			// skipped.
			this.Scope.For<Room>().Edit.After.Fire(rooms.AsList());
		}
	}
}
