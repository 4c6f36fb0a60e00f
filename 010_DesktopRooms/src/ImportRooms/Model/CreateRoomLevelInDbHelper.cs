using Domain;
using Infrastructure.ORM.Persistence;
using Languages;
using System;

namespace Desktop.Rooms.ImportRooms.Model
{
    /// <summary>
    /// Persists new levels found during import, creating any new ancestors first so that parent ids
    /// exist.
    /// </summary>
    public class CreateRoomLevelInDbHelper
    {
        private readonly IProject project;
        private readonly IDbItemPersister<RoomLevel> levelPersister;

        public CreateRoomLevelInDbHelper(IProject project, IDbItemPersister<RoomLevel> levelPersister)
        {
            this.project = project;
            this.levelPersister = levelPersister;
        }

        public bool CreateRoomLevelInDatabase(RoomLevelGraphNode levelToBeCreated, out string errMsg)
        {
            // Null or already-stored nodes count as success with nothing to save.
            if (levelToBeCreated == null || !levelToBeCreated.IsVirtualNode)
            {
                errMsg = string.Empty;
                return true; //because we reached the database level up until our level
            }

            // Recurses up through new ancestors so the parents are saved first, from the top down;
            // the first failure stops the chain.
            if (levelToBeCreated.ParentLevelUnit != null && levelToBeCreated.ParentLevelUnit.IsVirtualNode)
            {
                //create the parent level in the database too
                if (!this.CreateRoomLevelInDatabase(levelToBeCreated.ParentLevelUnit, out errMsg))
                {
                    return false;
                }
            }

            //create the sub level in the database
            return this.CreateSubLevelInDatabase(levelToBeCreated, out errMsg);
        }

        private bool CreateSubLevelInDatabase(RoomLevelGraphNode levelToBeCreated, out string errMsg)
        {
            if (levelToBeCreated == null)
            {
                throw new ArgumentNullException("levelToBeCreated");
            }

            if (!levelToBeCreated.IsVirtualNode)
            {
                throw new ArgumentException(string.Format(Language.GetLang("LANG_ALREADY_EXISTS_IN_THE_DATABASE"), levelToBeCreated));
            }

            // Precondition: the parent must already be stored, because its database id is used as
            // ParentId below.
            if (levelToBeCreated.ParentLevelUnit != null && levelToBeCreated.ParentLevelUnit.IsVirtualNode)
            {
                throw new ArgumentException(string.Format(Language.GetLang("LANG_DOES_NOT_EXIST_IN_THE_DATABASE"), levelToBeCreated.ParentLevelUnit));
            }

            // Levels without a number are rejected with a message instead of an exception, so the
            // caller can report the problem.
            if (string.IsNullOrEmpty(levelToBeCreated.No))
            {
                errMsg = Language.GetLang("LANG_THE_ROOM_FUNCTION_TO_IMPORT_HAS_AN_EMPTY_NUMBER_AND_CANNOT_IN_GALTENIX");
                return false; //cannot save the new level in the database
            }

            var roomLevelInDb = new RoomLevel()
            {
                Number = levelToBeCreated.No,
                Name = levelToBeCreated.Name,
                ProjectId = this.project.Id
            };

            if (levelToBeCreated.ParentLevelUnit != null)
            {
                roomLevelInDb.ParentId = levelToBeCreated.ParentLevelUnit.RoomLevelInDb.Id;
            }

            this.levelPersister.Save(roomLevelInDb);

            errMsg = string.Empty;

            //link the virtual created level with the level just inserted in the database
            //so as to easily create groups of level on the fly while importing rooms in the project
            levelToBeCreated.SetExistingLevelInfo(roomLevelInDb);

            return true;
        }
    }
}
