namespace Torvoza.Galtenix.Revit.Updater
{
    /// <summary>
    /// The three handlers LinkRoomUpdater passes each change event to: added, deleted (unplaced)
    /// and modified rooms, spaces and areas.
    /// </summary>
    interface IAddElementUpdater : IElementUpdater
    {
    }

    interface IDeleteElementUpdater : IElementUpdater
    {
    }

    interface IUpdateElementUpdater : IElementUpdater
    {
    }
}
