/*
 * Holds the string id of the combined action and field column.
 */
namespace Domain
{
    public static class LogEntryBaseMapper
    {
        public const string ActionFieldStringId = "action_field";
    }
}
