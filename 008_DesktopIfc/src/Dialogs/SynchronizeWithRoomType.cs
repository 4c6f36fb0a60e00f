namespace Desktop.Ifc.Dialogs
{
    /// <summary>
    /// Describes whether a synchronization should be done on all spaces in the Ifc model
    /// or by using the selection in the room plugin, such as whole level or selected in room plugin.
    /// </summary>
    public enum SynchronizeWithRoomType
    {
        /// <summary>
        /// Synchronize every space in the Ifc model.
        /// </summary>
        All,

        /// <summary>
        /// Synchronize the whole level selected in the room plugin.
        /// </summary>
        RoomLevel,

        /// <summary>
        /// Synchronize only the rooms selected in the room plugin.
        /// </summary>
        Selected
    }
}
