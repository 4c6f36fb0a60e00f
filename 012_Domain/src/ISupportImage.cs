/*
 * Asks whether the given user permissions allow changing this item's image.
 */
namespace Domain
{
    public interface ISupportImage
    {
        bool CanManipulateImage(IUserPermission userPermission);
    }
}
