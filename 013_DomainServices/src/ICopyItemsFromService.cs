/*
 * Copies the occurrences of one equipment list type from one room to another. CanCopyItems also
 * hands back a reason string through its out parameter.
 */
namespace Domain.Services
{
    public interface ICopyItemsFromService
    {
        bool CanCopyItems(AbstractRoom fromRoom, AbstractRoom toRoom, int equipmentListTypeId, out string reason);

        bool CopyItems(AbstractRoom fromRoom, AbstractRoom toRoom, int equipmentListTypeId);

        bool ContainsOccurrences(int roomTemplateId, int equipmentListTypeId);
    }
}
