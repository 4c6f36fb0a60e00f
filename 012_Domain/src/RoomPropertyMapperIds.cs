/*
 * Holds fixed room property keys; each getter returns the same string literal on every call.
 */
namespace Domain
{
    public static class RoomPropertyMapperIds
    {
        #region ROOM

        public static string RdsStatus => "rds_status";
        public static string ProgrammedGrossArea => "programmed_gross_area";

        #endregion ROOM
    }
}
