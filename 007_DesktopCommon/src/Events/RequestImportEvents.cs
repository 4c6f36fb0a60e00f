/*
 * Two empty sealed classes that carry no data; only their type tells them apart.
 */
namespace Desktop.Common.Events
{
    public sealed class RequestImportRoomEquipmentDialog
    {
    }

    public sealed class RequestImportProductDialog
    {
    }
}
