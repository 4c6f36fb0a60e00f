/*
 * Writes room levels that exist only in the import graph (virtual nodes) into the database,
 * parents before children. The public method walks up the chain of virtual parents by recursion,
 * so each ancestor is saved before its child. After each save, SetExistingLevelInfo records the
 * new item on the node, and the child step then reads the parent's RoomLevelInDb.Id. The first
 * failure stops the chain and its message is returned through errMsg.
 */
using System;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	public class CreateRoomLevelInDbHelper
	{
		private readonly RoomLevelBuilder dbRoomLevelBuilder;

		public CreateRoomLevelInDbHelper(RoomLevelBuilder dbRoomLevelBuilder)
		{
			this.dbRoomLevelBuilder = dbRoomLevelBuilder;
		}

		public bool CreateRoomLevelInDatabase(RoomLevelGraphNode levelToBeCreated, out string errMsg)
		{
			// A null level or one already in the database needs no work, so it counts as success
			// with an empty message.
			if (levelToBeCreated == null || !levelToBeCreated.IsVirtualNode)
			{
				errMsg = string.Empty;
				return true;
			}

			if (levelToBeCreated.ParentLevelUnit != null && levelToBeCreated.ParentLevelUnit.IsVirtualNode)
			{
                // The parent is created first, so a parent with an empty number fails the whole
                // chain and its descendants are never created.
                if (!this.CreateRoomLevelInDatabase(levelToBeCreated.ParentLevelUnit, out errMsg))
                {
                    return false;
                }
            }

			return CreateSubLevelInDatabase(levelToBeCreated, out errMsg);
		}

		private bool CreateSubLevelInDatabase(RoomLevelGraphNode levelToBeCreated, out string errMsg)
		{
			if (levelToBeCreated == null)
			{
				throw new ArgumentNullException("levelToBeCreated");
			}

			if (!levelToBeCreated.IsVirtualNode)
			{
				throw new ArgumentException(string.Format(Language.Language.GetLang("LANG_ALREADY_EXISTS_IN_THE_DATABASE"), levelToBeCreated));
			}

			// A parent that is still virtual has no database id to link to, so this case is
			// rejected before anything is saved.
			if (levelToBeCreated.ParentLevelUnit != null && levelToBeCreated.ParentLevelUnit.IsVirtualNode)
			{
				throw new ArgumentException(string.Format(Language.Language.GetLang("LANG_DOES_NOT_EXIST_IN_THE_DATABASE"), levelToBeCreated.ParentLevelUnit));
			}

			if (string.IsNullOrEmpty(levelToBeCreated.No))
			{
				errMsg = Language.Language.GetLang("LANG_THE_ROOM_FUNCTION_TO_IMPORT_HAS_AN_EMPTY_NUMBER_AND_CANNOT_IN_GALTENIX");
				return false;
			}

			RoomLevel newRoomLevelInDb = this.dbRoomLevelBuilder.CreateNewItem();
			newRoomLevelInDb.SetValue("no", levelToBeCreated.No);
			newRoomLevelInDb.SetValue("name", levelToBeCreated.Name);
			if (levelToBeCreated.ParentLevelUnit != null)
			{
				newRoomLevelInDb.SetValue("parent", levelToBeCreated.ParentLevelUnit.RoomLevelInDb.Id);
			}
			newRoomLevelInDb.Save();

			errMsg = string.Empty;
			// The node is updated only after Save succeeds; the children's creation reads this
			// level's database id from it.
			levelToBeCreated.SetExistingLevelInfo(newRoomLevelInDb);

			return true;
		}
	}
}
