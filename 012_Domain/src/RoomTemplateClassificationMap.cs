/*
 * Links a room template id to a classification entry, keeping classification and classification
 * type ids as integers.
 */
namespace Domain
{
    using Infrastructure.ORM;

    public class RoomTemplateClassificationMap : DbParametricItem
    {
        public ClassificationEntry ClassificationEntry { get; set; }

        public int ClassificationId { get; set; }

        public int ClassificationTypeId { get; set; }

        public int RoomTemplateId { get; set; }
    }
}
