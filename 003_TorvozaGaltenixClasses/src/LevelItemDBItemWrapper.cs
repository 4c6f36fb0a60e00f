namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A tree node that stands for a database item (a room, an article) under its level; the
    /// choose dialogs hand on DBItem.
    /// </summary>
    public abstract class LevelItemDBItemWrapper : LevelItem
    {
        public LevelItemDBItemWrapper(int nId, string cName, Project oProject, int nParentID) : base(nId, cName, oProject)
        {
            this.nParentID = nParentID;
        }

        public abstract object DBItem { get; }
    }
}
