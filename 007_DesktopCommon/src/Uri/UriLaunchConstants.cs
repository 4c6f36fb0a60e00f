/*
 * Holds relative link templates with numbered placeholders, plus a cached base link built from the
 * current project. Together they form full galtenix links.
 */
using Frontend.Infrastructure.DI;

namespace Desktop.Common.Uri
{
    public static class UriLaunchConstants
    {
        public const string Room = "rooms/room/id/{0}";
        public const string RoomRDS = "rooms/room/id/{0}/RDS";
        public const string RoomTemplateRDS = "roomtemplates/roomtemplate/id/{0}/RDS";
        public const string RoomEquipmentListArticle = "rooms/room/id/{0}/equipmentlist/{1}/article/id/{2}";
        public const string RoomTemplateEquipmentListArticle = "roomtemplates/roomtemplate/id/{0}/equipmentlist/{1}/article/id/{2}";
        public const string RoomEquipmentListQuantity = "rooms/room/id/{0}/equipmentlist/{1}/occurrence/quantity_id/{2}";
        public const string RoomTemplateEquipmentListQuantity = "roomtemplates/roomtemplate/id/{0}/equipmentlist/{1}/occurrence/quantity_id/{2}";
        public const string Occurrence = "systems/occurrence/occurrence_id/{0}";
        public const string ArticleDetails = "articles/article/id/{0}/details";
        public const string Article = "articles/article/id/{0}/";

        private static string baseUri = string.Empty;
        /// <summary>
        /// Built on first read from the IProject in the container and cached for the rest of the
        /// process. For example, server srv, database db and id 42 give the galtenix prefix
        /// followed by srv/db/42/.
        /// </summary>
        public static string BaseUri
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(baseUri))
                {
                    return baseUri;
                }

                var project = Container.Instance.Get<Domain.IProject>();
                return baseUri = "galtenix://" + project.ServerName + "/" + project.DatabaseName + "/" + project.Id + "/";
            }
        }

        /// <summary>
        /// Thin wrapper over string.Format, so UriWithId(Room, 7) gives rooms/room/id/7. Too few
        /// arguments for the template's placeholders throw FormatException.
        /// </summary>
        public static string UriWithId(string uri, params object[] id)
        {
            return string.Format(uri, id);            
        }
    }
}
