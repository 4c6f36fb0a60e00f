/*
 * Saves virtual room-level nodes to the database, creating any virtual ancestors first so that
 * each new record can point at its parent's database id. CreateRoomLevelInDatabase walks up the
 * parent chain recursively. CreateSubLevelInDatabase then builds a RoomLevel through the shared
 * builder, saves it and switches the node to existing. One database error code becomes a false
 * result with a message; every other error is rethrown.
 */
using System;
using Npgsql;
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

		/// <summary>
		/// Returns true without touching the database for a null or already existing node.
		/// Recursing into a virtual parent first matters because CreateSubLevelInDatabase throws
		/// while the parent is still virtual.
		/// </summary>
		public bool CreateRoomLevelInDatabase(RoomLevelGraphNode levelToBeCreated, out string errMsg)
		{
			if (levelToBeCreated == null || !levelToBeCreated.IsVirtualNode)
			{
				// Level does not need to be created and is ok to continue to import rooms
				errMsg = string.Empty;
				return true;
			}

			// Check if parent also need to be created first
			if (levelToBeCreated.ParentLevelUnit != null && levelToBeCreated.ParentLevelUnit.IsVirtualNode && !CreateRoomLevelInDatabase(levelToBeCreated.ParentLevelUnit, out errMsg))
			{
				// Parent level could not be created and it is therefore not possible to create this level aswell
				return false;
			}

			// Create sub dbItem in database
			return CreateSubLevelInDatabase(levelToBeCreated, out errMsg);
		}

		private bool CreateSubLevelInDatabase(RoomLevelGraphNode levelToBeCreated, out string errMsg)
		{
			if (levelToBeCreated == null)
				throw new ArgumentNullException("levelToBeCreated");
			if (!levelToBeCreated.IsVirtualNode)
				throw new ArgumentException(string.Format("{0} already exists in the database.", levelToBeCreated));
			// The parent must already be stored, since its RoomLevelInDb.Id is written into the
			// "parent" field below.
			if (levelToBeCreated.ParentLevelUnit != null && levelToBeCreated.ParentLevelUnit.IsVirtualNode)
				throw new ArgumentException(string.Format("{0} does not exist in the database.", levelToBeCreated.ParentLevelUnit));

			RoomLevel levelInNewDbRecord = dbRoomLevelBuilder.CreateNewItem();
			levelInNewDbRecord.SetValue("no", levelToBeCreated.No);
			levelInNewDbRecord.SetValue("name", levelToBeCreated.Name);
			if (levelToBeCreated.ParentLevelUnit != null)
				levelInNewDbRecord.SetValue("parent", levelToBeCreated.ParentLevelUnit.RoomLevelInDb.Id);

			try
			{
				levelInNewDbRecord.Save();
			}
			catch (NpgsqlException ex)
			{
				// P0001 is PostgreSQL's raise_exception state. The last three characters of the
				// message are read as a code, so a message ending in "101" gives "101". Only that
				// code is turned into an error message; any other code is rethrown with its stack
				// intact.
				if (ex.Code == "P0001")
				{
					string errorCode = ex.BaseMessage.Substring(ex.BaseMessage.Length - 3, 3);

					switch (errorCode)
					{
						case "101":
							errMsg = @"Room function depth is higher than max allowed functions. A system administrator could define the function structure from the administration module.";
							return false;
						default:
							throw;
					}
				}
				else
					throw;
			}

			errMsg = string.Empty;
			// Once saved, the node turns non-virtual and holds the record, so children created
			// later can read its Id and repeated calls return early.
			levelToBeCreated.SetExistingLevelInfo(levelInNewDbRecord);
			return true;
		}
	}
}
