namespace Domain.Properties
{
    /// <summary>
    /// Table and column names the template occurrence queries are built from.
    /// </summary>
    internal static class Resources
    {
        internal const string Users = "users";
        internal const string ArticleStdRoomObjectVersionTable = "article_std_room_object_version";
        internal const string QuantityId = "quantity_id";
        internal const string TemplateRoomId = "room_id";
        internal const string OccurrenceArticleTable = "article_id";
    }
}
