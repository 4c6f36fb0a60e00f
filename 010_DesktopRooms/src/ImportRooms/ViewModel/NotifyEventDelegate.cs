/*
 * Parameterless void event signature for plain notifications that carry no payload.
 */
namespace Desktop.Rooms.ImportRooms.ViewModel
{
    public delegate void NotifyEventDelegate();
}
