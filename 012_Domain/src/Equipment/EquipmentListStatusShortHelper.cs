/*
 * Builds equipment short status text keys; id 3 yields equipment_status_short_3.
 */
namespace Domain.Equipments
{
    public static class EquipmentListStatusShortHelper
    {
    	public static string FormatStringId(int id) => string.Format("equipment_status_short_{0}", id);
    }
}
