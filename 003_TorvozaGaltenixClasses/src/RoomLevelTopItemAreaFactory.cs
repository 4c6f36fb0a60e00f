namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The room levels of a whole project with their area sums, for the room level area window opened on
    /// the top item (021 RoomLevelAreaViewModel); RoomLevelAreaFactory is the same narrowed to one branch.
    /// The query's placeholder is the project id.
    /// </summary>
    public class RoomLevelTopItemAreaFactory : RoomLevelItemFactory
    {
        public RoomLevelTopItemAreaFactory(Project oProject) : base(oProject)
        {
        }
    }
}
