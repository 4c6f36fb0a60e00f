/*
 * Variant of the room level creation command whose title names the level type that would be
 * created under the current selection. The title is recomputed on each read of Title.
 */
using System;
using System.Linq;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Commands
{
    public class CreateRoomLevelCommandDynamicTitle : CreateRoomLevelCommand
    {
        /// <summary>
        /// Kept here because the base class holds the same locator in a private field.
        /// </summary>
        private readonly IRoomFunctionNameLocator roomLevelNameLocator;

        public CreateRoomLevelCommandDynamicTitle(Mediator scope, IUserPermission userPermission, IRoomFunctionNameLocator roomLevelNameLocator, ISqlExecuter sqlExecuter, IProject project, IItemCache cache, Lazy<IDbItemPersister<RoomLevel>> roomLevelPersister, IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory)
            : base(scope, userPermission, roomLevelNameLocator, sqlExecuter, project, roomLevelPersister, cache, displayablePropertiesProviderFactory)
        {
            this.roomLevelNameLocator = roomLevelNameLocator;
        }

        public override string Title
        {
            get
            {
                var selectedRoomLevel = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
                var findParentLevelName = this.roomLevelNameLocator.FindRoomLevelNameForChildLevel(selectedRoomLevel);
                // When a name is found, the title is the "new" text followed by that name.
                // Otherwise it is the "new" text alone, as when no child level can be created
                // under the selection.
                if (findParentLevelName != null)
                {
                    return "{0} {1}".FormatWith(Language.GetLang("LANG_NEW"), findParentLevelName.Name);
                }

                return "{0}".FormatWith(Language.GetLang("LANG_NEW"));
            }
        }
    }
}
