/*
 * Represents an occurrence of an article in a room template. It has no status text, is never
 * swappable, and counts as a sub-occurrence when its source table is article_sub_article, which
 * also makes it read-only. Its identity is a composite string built from room template, quantity,
 * article and sub id.
 */
using System.Diagnostics;
using Infrastructure;
using Infrastructure.Extensions;
using Languages;

namespace Domain
{
    [DebuggerDisplay("Id={ObjectId}, Quantity id: {QuantityId}, ArticleId: {ArticleId}, Room id: {RoomTemplateId}, SubOrderId: {SubOrderId}")]
    public class TemplateOccurrence : AbstractOccurrence
    {
        public int RoomTemplateId { get; set; }
        public int ExistingQuantity { get; set; }
        public RoomTemplate RoomTemplate { get; set; }
        public string Source { get; set; }

        public new EquipmentListType EquipmentListType
        {
            get => base.EquipmentListType;
            set => base.EquipmentListType = value;
        }

        public override string Status => string.Empty;

        public override bool IsSwappable => false;

        /// <summary>
        /// Source holds the table_name column, so this is true only for rows from
        /// article_sub_article.
        /// </summary>
        public override bool IsSubOccurrence => IsSource("article_sub_article");

        public string Label
        {
            get
            {
                // With a room template the label names article and room function numbers; without
                // one it names only the article, using an empty string when Article is null.
                if (RoomTemplate != null)
                {
                    string articleNumber = Article != null ? Article.Number : string.Empty;
                    string roomTemplNumber = RoomTemplate.RoomFunctionNumber;
                    return Language.GetLang("LANG_OCCURRENCE_IN_TEMPLATE", articleNumber, roomTemplNumber);
                }
                else
                    return Language.GetLang("LANG_ARTICLE_OCCURRENCE_NO_ROOM", Article != null ? Article.Number : string.Empty);
            }
        }

        public string SubOrderId { get; set; }


        public string OrderId
        {
            get
            {
                // For a new item the loaded RoomTemplate and Article ids take precedence over the
                // raw id fields; e.g. room template 5, quantity 7, article 12, sub id "a" gives
                // "5||7||12|a".
                if (IsNew)
                {
                    var roomTemplateId = RoomTemplate?.Id ?? RoomTemplateId;
                    var quantityId = QuantityId;
                    var articleId = Article?.Id ?? ArticleId;
                    string subId = SubOrderId;
                    return $"{roomTemplateId}||{quantityId}||{articleId}|{subId}";
                }
                else
                    return ObjectId.ToString();
            }
        }

        /// <summary>
        /// Always uses the raw id fields, so for saved items OrderId matches this string and
        /// ignores the related objects.
        /// </summary>
        protected override object ObjectId =>  $"{RoomTemplateId}||{QuantityId}||{ArticleId}|{SubOrderId}";

        public override bool IsReadOnly(IUserPermission user)
        {
            // Read-only when the loaded permission level is above Edit, or for any sub-occurrence;
            // the user argument is not consulted.
            return UserPermission > PermissionLevel.Edit || IsSubOccurrence;
        }

        private bool IsSource(string s)
        {
            // A null Source never matches; otherwise the comparison is TechnicalEquals.
            return Source != null && Source.TechnicalEquals(s);
        }
    }
}
