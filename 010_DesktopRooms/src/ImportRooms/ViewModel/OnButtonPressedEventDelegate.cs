/*
 * Button press event signature that carries the integer id of a level dimension.
 */
namespace Desktop.Rooms.ImportRooms.ViewModel
{
    public delegate void OnButtonPressedEventDelegate(int levelDimensionId);
}
