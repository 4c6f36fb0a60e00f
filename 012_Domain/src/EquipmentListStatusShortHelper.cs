/*
 * Builds an identifier by appending the numeric id to a fixed prefix; id 3 yields
 * equipment_status_short_3.
 */
using Infrastructure;

namespace Domain
{
    /// <summary>
    /// Objektausstattungszustände Kürzel
    /// </summary>
    public static class EquipmentListStatusShortHelper
    {
        public static string FormatStringId(int id)
        {
            return $"equipment_status_short_{id}";
        }
    }
}
