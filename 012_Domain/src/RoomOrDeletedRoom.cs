/*
 * A GenericRoom subtype with no members of its own, mapped as a distinct type.
 */
namespace Domain
{
    public class RoomOrDeletedRoom : GenericRoom
    {
    }
}
