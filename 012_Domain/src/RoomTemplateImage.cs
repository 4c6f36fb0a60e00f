/*
 * Image subtype with no extra fields, stored in standard_room_image by RoomTemplateImageMapper.
 */
namespace Domain
{
    public class RoomTemplateImage : Image
    {
    }
}
