/*
 * Image subtype with no extra fields, stored in room_image by RoomImageMapper.
 */
namespace Domain
{
    public class RoomImage : Image
    {
    }
}
