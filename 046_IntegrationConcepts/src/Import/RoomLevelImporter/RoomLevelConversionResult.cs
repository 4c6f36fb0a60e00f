/*
 * Holds the outcome of a room-level lookup: the level found, which may be null, and an error.
 * Success depends only on the error being null, so a null level with no error still counts as
 * success.
 */
using Domain;
using Integration.Concepts.Import.Errors;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    public class RoomLevelConversionResult
    {
        public RoomLevelConversionResult(RoomLevel roomLevel, IImportError error)
        {
            RoomLevel = roomLevel;
            Error = error;
            SuccessfulConversion = Error == null;
        }

        public RoomLevel RoomLevel { get; }
        public IImportError Error { get; }
        public bool SuccessfulConversion { get; }
    }
}
