/*
 * Turns dialog requests into messages on the global messenger. Callers name a dialog by its type,
 * or use the shortcuts below for the log, integrity rule and room name editor dialogs.
 */
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Publishes the dialog requests on the global messenger, where the application's listeners
    /// open the dialogs.
    /// </summary>
    public static class DialogRequest
    {
        /// <summary>
        /// Any class with a public parameterless constructor can be published; e.g.
        /// Show&lt;RequestImportRoomDialog&gt;() sends a fresh empty instance.
        /// </summary>
        public static void Show<TRequest>() where TRequest : class, new()
        {
            Messenger.GlobalMessenger.Publish(new TRequest());
        }

        public static void ShowLogDialog()
        {
            // Uses type NONE and id 0, whereas the log methods below pass an entity log type
            // together with that entity's id.
            Messenger.GlobalMessenger.Publish(new RequestLogDialog(LogType.ENUM_LOG_VIEW_TYPE_NONE, 0));
        }

        public static void ShowArticleLogDialog(int articleId)
        {
            Messenger.GlobalMessenger.Publish(new RequestLogDialog(LogType.ENUM_LOG_VIEW_TYPE_ARTICLE, articleId));
        }

        public static void ShowRoomTemplateLogDialog(int roomTemplateId)
        {
            Messenger.GlobalMessenger.Publish(new RequestLogDialog(LogType.ENUM_LOG_VIEW_TYPE_STANDARD_ROOM, roomTemplateId));
        }

        public static void ShowRoomLogDialog(int roomId)
        {
            Messenger.GlobalMessenger.Publish(new RequestLogDialog(LogType.ENUM_LOG_VIEW_TYPE_ROOM, roomId));
        }

        public static void ShowRdsIntegrityRuleDialog()
        {
            Messenger.GlobalMessenger.Publish(new RequestIntegrityRuleDialog());
        }

        public static void ShowRoomNameEditor()
        {
            Messenger.GlobalMessenger.Publish(new RequestRoomNameEditorDialog());
        }
    }
}
