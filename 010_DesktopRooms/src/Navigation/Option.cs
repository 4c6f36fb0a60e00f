namespace Desktop.Rooms.Navigation
{
    /// <summary>
    /// One choice offered by IChooseAnOptionFromDialog (RoomLevelDragAndDropManager's copy-or-move
    /// question): its text, whether it is the cancel choice, and the action it runs.
    /// </summary>
    public class Option<TDescription, TCancelled, TAction>
    {
        public Option(TDescription description, TCancelled cancelled, TAction actionToTake)
        {
            Description = description;
            Cancelled = cancelled;
            ActionToTake = actionToTake;
        }

        public TDescription Description { get; }

        public TCancelled Cancelled { get; }

        public TAction ActionToTake { get; }
    }
}
