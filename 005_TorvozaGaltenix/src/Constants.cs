namespace Torvoza.Galtenix
{
    /// <summary>
    /// Legacy constants the part's view models name and no other part holds.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Separates a code from its name in the settings' list values ("AB — Name").
        /// </summary>
        internal const char EM_DASH = '\u2014';

        /// <summary>
        /// The template-type codes a room's RDS, finishes and equipment lists carry
        /// (AbstractRoom.RFPType, RoomSurfaceTreatmentType, EquipmentTypeFor): 0 is none created yet.
        /// </summary>
        internal static class TEMPLATE_TYPE
        {
            internal const int NONE = 0;
        }
    }
}
