namespace Torvoza.Galtenix.ViewModel
{
    /// <summary>
    /// The legacy template-type codes a room's RDS, finishes and equipment lists carry
    /// (AbstractRoom.RFPType, RoomSurfaceTreatmentType, EquipmentTypeFor): 0 is none created yet.
    /// </summary>
    internal static class Constants
    {
        internal static class TEMPLATE_TYPE
        {
            internal const int NONE = 0;
        }
    }
}
